/*
 * Turns the camera toward the target every frame after movement, and plays a named animation clip,
 * returning its length in seconds or 0 if it cannot play.
 */
using UnityEngine;

public class BossDeathCamera : MonoBehaviour {
	public Transform target;
	public Camera cam;
	public Animation animation;

	private void LateUpdate()
	{
		cam.transform.LookAt(target);
	}

	public float PlayBossDeathCamera(string _animationName)
	{
		animation.Stop();
		float _length = 0f;
		if (animation.Play(_animationName))
		{
			_length = animation[_animationName].length;
		}
		return _length;
	}
}
