/*
 * Manual test driver: F sets the animator's action parameter, and holding A moves the animator's
 * object along world -x at ten units per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ComboTrailTest : MonoBehaviour
{
	public Animator animator;
	public ComboTrail comboTrail;
	float timer = 0f;
	private float duration = 0f;
	
	private Vector3 vector3;

	void Start()
	{
		vector3 = animator.transform.position;
	}
	// Update is called once per frame
	void Update()
	{
		if (animator == null)
			return;
		if (Input.GetKeyDown(KeyCode.F))
		{
            // Integer Range excludes the upper bound, so this always sets 3001.
            animator.SetInteger("BaseLayerAction",Random.Range(3001, 3002));
			duration = Random.Range(2, 4);
		}

		if (Input.GetKey(KeyCode.A))
		{
			animator.transform.position += Vector3.right * Time.deltaTime * -10;
			duration = Random.Range(2, 4);
		}
	}
}
