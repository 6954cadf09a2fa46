/*
 * A breakable scene object that breaks when an attack reaches RealAttackDealwith or when an Actor
 * not in the Vertigo state enters its trigger; both paths call DoExplosion. The explosion flag
 * lets DoExplosion act only once: it disables the collider, drops items unless NoDrop is set,
 * optionally spawns a monster, records ExtraStoreHouseId, and starts the Dissolved coroutine,
 * which animates, sinks and destroys the object. The current dungeon stage may be null, and each
 * step that uses it is skipped then.
 */
using UnityEngine;
using System.Collections;

public class BreakableAttackedDeal : UnderAttackDealwithBase {

	public Transform boxA;
	SkinnedMeshRenderer m_Renderer;
	Animator m_Animator;
	/// <summary>
	/// Set by the first DoExplosion call, so later hits or trigger entries do nothing.
	/// </summary>
	bool explosion = false;
	
	public bool NoDrop = false;
	[System.NonSerialized]
	public PF.MovingObject mo;
	[System.NonSerialized]
	public int UnitID;
    [System.NonSerialized]
    public bool IsExtraDrop = false;
    [System.NonSerialized]
    public bool IsRefreshMob = false;	
    [System.NonSerialized]
    public int BreakableRefreshMobId;	
	[System.NonSerialized]
	public int ExtraStoreHouseId = -1;
	public string blastEffect;
    protected override void Awake()
    {
        base.Awake();
		m_Animator = GetComponent<Animator>();
		m_Renderer = boxA.GetComponent<SkinnedMeshRenderer>();
    }
	
	
	IEnumerator Dissolved()
	{
		if (m_Animator)
		{
			m_Animator.Play("Broken");
		}
		if(!string.IsNullOrEmpty(blastEffect)){
			Singleton<SFXPlay>.Instance.PlayInPos(transform.position, blastEffect);
		}		
		// Waits until the "Broken" state has played 95% of its first loop; this assumes "Broken"
		// is a state on layer 0, and the wait is skipped when no Animator is present.
		while (m_Animator && m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.95f) 
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1f);
		
		// The downward step each frame equals the elapsed time, so sinking speeds up; at t = 1
		// each frame moves one unit, until t passes 2.
		float enter = Time.time;
		float t = 0;
		while (t <= 2f) {
			t = Time.time - enter;
			gameObject.transform.position -= new Vector3 (0, t, 0);
			yield return null;
		}
		
		DestroyImmediate(gameObject);
	}
	
	
	protected override void RealAttackDealwith(AttackInfo _attackInfo){
		DoExplosion(_attackInfo.hitPos);
	}	
	
	void DropItem(){
		DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		if(stage != null){
			stage.DoBreakableDrop(gameObject.transform.position);
		}
		if(DropId.Length > 0){			
			// Integer Random.Range excludes the maximum, so a DropId length of 3 yields index 0, 1
			// or 2.
			int randomIndex = Random.Range(0,DropId.Length);
			RefSceneBuff.CreateSceneBuff(DropId[randomIndex],gameObject.transform.position);
		}
        if (IsExtraDrop && stage != null)
        {
            stage.DoExtraDrop(gameObject.transform.position);
        }
	}
	
	public void DoExplosion(Vector3 _explosionPos){
		DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
		
		if(explosion){
			return;
		}
		explosion = true;
		// Disabling the collider first stops further trigger contacts while the break plays out.
		if(collider != null){
			collider.enabled = false;
		}
		if(!NoDrop)
			DropItem();
		if (IsRefreshMob && stage != null)
        {
            stage.RefreshMonsterInPos(BreakableRefreshMobId, transform.position, transform.eulerAngles);
        }
		
		if(ExtraStoreHouseId > 0){
			Singleton<StageInfoMgr>.Instance.KilledPirateGoblin.Add(ExtraStoreHouseId);
            CatDebugger.Log("盗宝哥布林机制的箱子被打破, 通知记录id: {0}", ExtraStoreHouseId);
		}
		
		StartCoroutine(Dissolved());		
		MsgSender.SendMsg(SendType.DungeonBreakBox);
		FMODUnity.RuntimeManager.PlayOneShot("event:/ambience/E_boxExplode",transform.position);
		if (null != stage)
        {
            // Takes this object out of the stage's list of breakables.
            stage.breakableList.Remove(this);
        }
		ExtraStoreHouseId = -1;
	}
	
	void OnTriggerEnter(Collider other){
		Actor actorTemp = other.gameObject.GetComponent<Actor>();;
		if(actorTemp != null && actorTemp.ActorState != EActorBodyState.Vertigo ){
			Vector3 hitPos = transform.position;
			// The hit point is the collider bounds' closest point to the actor, or this object's
			// position when there is no collider.
			if(collider != null) {
				hitPos = collider.ClosestPointOnBounds(other.transform.position);	
			}
			DoExplosion(hitPos);
		}
	
	}
    public void SetBoxbActive(bool _bool)
    {
    }
}
