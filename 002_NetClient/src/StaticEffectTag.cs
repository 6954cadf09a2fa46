using UnityEngine;

/// <summary>
/// 标记为静态的特效 比如字光
/// </summary>
public class StaticEffectTag : MonoBehaviour
{
	
}
