/*
 * Runs a wind wall whose BoxCollider absorbs enemy bullets. Awake disables the collider. After
 * Init, Update enables it once EffectiveDelay has passed and disables it for good at Duration.
 * While it is enabled, any bullet entering the trigger is absorbed if it does not ignore wind
 * walls and was fired by a shooter on another layer. Absorbing plays an optional devour effect at
 * the nearest point on the wall, turned to the wall's yaw, and recycles the bullet.
 */
using UnityEngine;

public class WindWallController : MonoBehaviour {

	private Actor caster;
	private float curTime;
	private int skillID ;
	private HitData hitData;
	private BoxCollider collider;
	private bool isTimeOver;

	public void Init(Actor _caster,int _skillID,HitData _hitData)
	{
		this.caster = _caster;
		this.hitData = _hitData;
		this.curTime = 0;
		this.skillID = _skillID;
		isTimeOver = false;
	}

	public HitData GetHitData()
	{
		return hitData;
	}
	// Use this for initialization
	void Awake () {
		this.collider = this.gameObject.GetComponent<BoxCollider>();
		this.collider.enabled = false;
	}

    void OnTriggerEnter(Collider other)
    {
		if (isTimeOver) return;

        BulletCtrl otherBul = other.gameObject.GetComponent<BulletCtrl>();
        if (otherBul != null
			&& !otherBul.GetIsIgnoreWindWall() 
			&& otherBul.GetShooter() != null 
			&& otherBul.GetShooter().gameObject.layer != this.gameObject.layer)
        {
            //播放子弹被吸收的特效
            if(hitData.WindWallDevourEffect!=0)
            {
                EffectCtrl effCtrl = Singleton<SFXPlay>.Instance.PlayInPos(collider.ClosestPointOnBounds(otherBul.gameObject.transform.position), RefSkillEffect.GetRefData(hitData.WindWallDevourEffect).EffectName);
                effCtrl.transform.eulerAngles = effCtrl.transform.eulerAngles.SetY(this.gameObject.transform.eulerAngles.y);
            }
			Singleton<LocalAssetMgr> .Instance.RecyleEffectCtrl(otherBul.GetComponent<EffectCtrl>());
        }
    }


	// Update is called once per frame
	void Update () {
        if (hitData == null || isTimeOver)
        {
            return;
        }
        //持续时间为0表示立即消失
        if (hitData.Duration != 0)
        {
            curTime += Time.deltaTime;
            //到了激活时间了
            if (curTime >= hitData.EffectiveDelay)
            {
                if (this.collider.enabled == false)
                {
                    this.collider.enabled = true;

                }
            }

            if (curTime >= hitData.Duration)
            {
				isTimeOver = true;
                this.collider.enabled = false;
            }
        }

	}
}
