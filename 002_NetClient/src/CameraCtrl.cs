/*
 * Base camera controller holding a priority, a layer, a weight and an input flag; Apply does
 * nothing unless a subclass overrides it.
 */
using UnityEngine;

public class CameraCtrl:MonoBehaviour {
	public int priority;
	/*视野范围的深度索引*/
	public int layer = 1;
	/*权重*/
	public float weight = 1f;
	public Camera cam;
	/*是否接受角色输入*/
	public bool acceptInput = true;

	/*外部调用，可以根据权重得到result*/
	public virtual void Apply () {

	}
}
