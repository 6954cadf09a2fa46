using UnityEngine;

/// <summary>
/// 猫的角色移动手控接口
/// </summary>
public interface ICatMoveHandler : ICatGameInputHandler
{
	/// <summary>
	/// 第一人称控制脚本的方向移动接口
	/// </summary>
	/// <param name="_dir"> 要移动的方向 </param>
	/// <param name="_speedFactor"> 移动速度的系数 </param>
    void OnMoveInput(Vector3 _dir, float _speedFactor);

	/// <summary>
	/// 第一人称控制角色停下的接口
	/// </summary>
	void OnStopMoveInput();

    /// <summary>
    /// Run the specified _dest.
    /// </summary>
    /// <param name="_dest">Dest.</param>
    void Run(Vector3 _dest);
}
