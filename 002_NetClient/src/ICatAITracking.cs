using UnityEngine;

/// <summary>
/// 猫 AI 追踪接口
/// </summary>
public interface ICatAITracking : ICatGameInputHandler
{
	/// <summary>
	/// 设置猫 AI 编辑模式追踪的目标 Actor
	/// </summary>
	/// <param name="_TargetActor"> 目标角色 </param>
	/// <param name="_distance"> 目标角色和好距离 </param>
    /// <returns>能否追击</returns>
	bool TrackingTargetActor(Actor _TargetActor, float _distance);

	/// <summary>
	/// 设置追踪使命
	/// </summary>
	/// <param name="_Dest"> 目的地 </param>
	/// <returns></returns>
	bool TrackingTargetPosition(Vector3 _Dest);
}
