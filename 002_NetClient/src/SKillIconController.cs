/*
 * Keeps a skill icon's image and its pop and light animator objects active exactly while this
 * component is enabled, and replays the light animation from its midpoint about once a second.
 */
using UnityEngine;

public class SKillIconController : MonoBehaviour
{
	[SerializeField] private GameObject SkillIcon;
	[SerializeField] private Animator SkillPopAnim;
    [SerializeField] private Animator SkillLightAnim;
	float delatTime;
    public int skillId;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		delatTime += Time.deltaTime;
		if(delatTime > 1.0f)
		{
            SkillLightAnim.Play("Light", 0, 0.5f);
			// The timer drops to zero instead of keeping the excess, so each period runs slightly
			// over one second.
			delatTime = 0.0f;
		}
	}

	void OnEnable()
	{
		delatTime = 0.0f;

		SkillIcon.SetActive(true);
		SkillPopAnim.gameObject.SetActive(true);
		SkillLightAnim.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		SkillIcon.SetActive(false);
		SkillPopAnim.gameObject.SetActive(false);
        SkillLightAnim.gameObject.SetActive(false);
	}

    public void SetIcon(Sprite _sprite)
    {
        GetComponent<SpriteRenderer>().sprite = _sprite;
    }
}
