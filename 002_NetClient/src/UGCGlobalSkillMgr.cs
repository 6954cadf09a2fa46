/*
 * Coordinates the global skills of a battle. Initialize builds the equipped skill id list and a
 * parallel cooldown list, then preloads the effects. CheckCondition decides whether a skill may
 * start, and CastUGCGlobalSkill creates that skill type's controller, starts its cooldown and sets
 * isCasting. Update ticks the cooldowns first and then advances every live controller. A
 * controller clears isCasting when it finishes, and the manager drops it once isCastOver is set.
 * The two reactive flags mirror whether cooldown slot 0 and the other slots are ready.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;

public class UGCGlobalSkillMgr :  Singleton<UGCGlobalSkillMgr> {
	/// <summary>
	/// Set by CastUGCGlobalSkill and cleared by the controllers; while true, CheckCondition refuses
	/// every cast.
	/// </summary>
	public bool isCasting ;

	NewUGCDungeonStage __stage;
	NewUGCBattleManager __battle_manager;

	/// <summary>
	/// Position in this list is the index into skillCds and picks the reactive flag.
	/// </summary>
	public List<int> usingSkillIds;
	public ReactiveCollection<float> skillCds;

	public static int currentCastSkillId;
	public static bool isSkillCasting;

	/// <summary>
	/// At most one controller per skill type; null when that type is idle.
	/// </summary>
	FrostAreasController frostAreasCtrl;
	ElectromagneticAreasController electromagneticAreaCtrl;
	ParticleCannonController particleCannonCtrl;
	EnergyAreasController energyAreasCtrl;
	LifeRecoverController lifeRecoverCtrl;

	/// <summary>
	/// Flag 1 tracks cooldown slot 0; flag 2 is written for every other slot.
	/// </summary>
	public ReactiveProperty<bool> isGlobalSkill_1_CanCast = new ReactiveProperty<bool>(true);
	public ReactiveProperty<bool> isGlobalSkill_2_CanCast = new ReactiveProperty<bool>(true);

	public void Initialize()
	{
		// Expects the current stage to be a NewUGCDungeonStage with a NewUGCBattleManager.
		__stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
		__battle_manager = __stage.BattleMgr as NewUGCBattleManager;


		usingSkillIds = new List<int>();

		UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

		if(CatGame.IsUnitTest())
		{
			// Unit tests get the fixed ids 101 and 301 instead of the model's list.
			usingSkillIds.Add(101);
			usingSkillIds.Add(301);
		}else
		{
			usingSkillIds.AddRange(model.GetAtkInUsedSkillRefDataIdList());

			// While the guide is unfinished at step 2 or later and nothing is equipped, skill 101
			// is supplied.
			if(!model.IsGuideFinished && model.CurrentGuideStep >= 2 && usingSkillIds.Count == 0)
			{
				usingSkillIds.Add(101);
			}
		}


		skillCds = new ReactiveCollection<float> ();



		// One cooldown of 0 per skill, so every skill starts ready.
		for (int i = 0; i < usingSkillIds.Count; i++) {
			skillCds.Add(0);
		}

		Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.Value = true;
		Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.Value = true;

		isCasting = false;

		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalIce_1_1",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalIce_1_2",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalIce_2",1);

		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalFlash_1_1",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalFlash_1_2",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalFlash_2",1);

		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalParticle_1_1",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalParticle_1_2",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalParticle_2",1);

		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalEnergy_1_1",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalEnergy_1_2",1);
		Singleton<LocalAssetMgr>.Instance.PreLoadEffect ("E_GlobalEnergy_2",1);

		// Loads actor 9000, the one the controllers instantiate as their skill circle; the
		// returned object is not kept here.
		Singleton<LocalAssetMgr>.Instance.Load_Actor(9000, false);
	}

	/// <summary>
	/// Checks in order: no cast running, cooldown at 0, main hero alive (otherwise a tip is shown),
	/// then the per-type rule. _skill_id must be in usingSkillIds, since its index selects the
	/// cooldown.
	/// </summary>
	public bool CheckCondition(int _skill_id)
	{
		bool canCast = false;

		if(isCasting)
		{
			return canCast;
		}


		if(skillCds[usingSkillIds.IndexOf(_skill_id)]>0)
		{
			return canCast;
		}

		Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero ();
		if(mainHero == null || mainHero.ActorData == null || mainHero.ActorData.IsDead())
		{
			GameMessage.TipsMessage(GameMessage.GetLang("MainHeroIsDead"),200,1f);
			return canCast;
		}

	


		RefUGCGlobalSkill refData = RefUGCGlobalSkill.GetRefData (_skill_id);
		// Only ParticleCannon has a range rule, measured from the main hero rather than the cast
		// point; every other listed type passes.
		switch (refData.SkillType) {
		case UGCGlobalSkillType.ElectromagneticAreas:
			canCast = true;
			break;
		case UGCGlobalSkillType.ParticleCannon:
			float distance ;
			if(__battle_manager.defendHq.Barracks.Count>0){
				NewUGCBarrack barrack = __battle_manager.defendHq.Barracks.Peek() as NewUGCBarrack;  
				distance = Vector3.SqrMagnitude(barrack.Position - mainHero.Position);
				if(distance < refData.AttackRadius * refData.AttackRadius)
				{
					canCast = true;
				}
				if(!canCast)
				{
					for (int i = 0; i < barrack.Turrents.Count; i++) {
						distance = Vector3.SqrMagnitude(barrack.Turrents[i].Position - mainHero.Position);
						if(distance < refData.AttackRadius * refData.AttackRadius)
						{
							canCast = true;
							break;
						}
					}
				}
			}else
			{
				distance = Vector3.SqrMagnitude(__battle_manager.defendHq.Position - mainHero.Position);
				if(distance < refData.AttackRadius * refData.AttackRadius)
				{
					canCast = true;
				}
				for (int i = 0; i < __battle_manager.defendHq.Turrents.Count; i++) {
					distance = Vector3.SqrMagnitude(__battle_manager.defendHq.Turrents[i].Position - mainHero.Position);
					if(distance < refData.AttackRadius * refData.AttackRadius)
					{
						canCast = true;
						break;
					}
				}
			}


			if(canCast)
			{
				CatDebugger.Log("粒子炮可以释放");
			}else
			{
				CatDebugger.Log("粒子炮不能可以释放");
			}
			break;
		case UGCGlobalSkillType.FrostAreas:
			canCast = true;
			break;
		case UGCGlobalSkillType.EnergyAreas:
			canCast = true;
			break;
		case UGCGlobalSkillType.LifeRecover:
			canCast = true;
			break;
		}

		return canCast;
	}
		

	/// <summary>
	/// Cooldowns tick before the controllers advance, so a cooldown set this frame starts dropping
	/// on the next one.
	/// </summary>
	public void Update()
	{
		UpdateGlobalSkillCD ();
		UpdateGlobalSkill ();
	}

	public void UpdateGlobalSkill()
	{
		if (frostAreasCtrl != null) {
			frostAreasCtrl.Update ();
			if(frostAreasCtrl.isCastOver){
				frostAreasCtrl = null;
			}
		}

		if (electromagneticAreaCtrl != null) {
			electromagneticAreaCtrl.Update ();
			if(electromagneticAreaCtrl.isCastOver){
				electromagneticAreaCtrl = null;
			}
		}

		if (particleCannonCtrl != null) {
			particleCannonCtrl.Update ();
			if(particleCannonCtrl.isCastOver){
				particleCannonCtrl = null;
			}
		}

		if (energyAreasCtrl != null) {
			energyAreasCtrl.Update ();
			if(energyAreasCtrl.isCastOver){
				energyAreasCtrl = null;
			}
		}

		if (lifeRecoverCtrl != null) {
			lifeRecoverCtrl.Update ();
			if(lifeRecoverCtrl.isCastOver){
				lifeRecoverCtrl = null;
			}
		}
	}

	public void UpdateGlobalSkillCD()
	{
		// A cooldown of 0.1 with deltaTime 0.3 becomes -0.2 and the flag stays false. On the next
		// frame the else branch clamps it to 0 and sets the flag true. Flags are written only when
		// their value differs.
		for (int i = 0; i < skillCds.Count; i++) {
			if(skillCds[i]>0){
				skillCds[i]-=Time.deltaTime;
				if(i == 0)
				{
					if(isGlobalSkill_1_CanCast.Value)
					{
						isGlobalSkill_1_CanCast.Value = false;
					}
				}else
				{
					if(isGlobalSkill_2_CanCast.Value)
					{
						isGlobalSkill_2_CanCast.Value = false;
					}
				}

			}else
			{
				skillCds[i] = 0;
				if(i == 0)
				{
					if(!isGlobalSkill_1_CanCast.Value)
					{
						isGlobalSkill_1_CanCast.Value = true;
					}
				}else
				{
					if(!isGlobalSkill_2_CanCast.Value)
					{
						isGlobalSkill_2_CanCast.Value = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates a controller only when none of that type is running; an existing one keeps going.
	/// The cooldown and isCasting are set in either case, and _skillID must be in usingSkillIds.
	/// </summary>
	public void CastUGCGlobalSkill(Vector3 _cast_pos, int _skillID)
	{
		RefUGCGlobalSkill refData = RefUGCGlobalSkill.GetRefData (_skillID);
		switch (refData.SkillType) {
		case UGCGlobalSkillType.ElectromagneticAreas:
			if(electromagneticAreaCtrl == null){
				electromagneticAreaCtrl = new ElectromagneticAreasController();
				electromagneticAreaCtrl.Initialize(_cast_pos,refData);
			}
			break;
		case UGCGlobalSkillType.ParticleCannon:
			if(particleCannonCtrl == null)
			{
				particleCannonCtrl = new ParticleCannonController();
				particleCannonCtrl.Initialize(_cast_pos,refData);
			}
			break;
		case UGCGlobalSkillType.FrostAreas:
			if(frostAreasCtrl == null){
				frostAreasCtrl = new FrostAreasController();
				frostAreasCtrl.Initialize(_cast_pos,refData);
			}
			break;
		case UGCGlobalSkillType.EnergyAreas:
			if(energyAreasCtrl == null){
				energyAreasCtrl = new EnergyAreasController();
				energyAreasCtrl.Initialize(_cast_pos,refData);
			}
			break;
		case UGCGlobalSkillType.LifeRecover:
			if(lifeRecoverCtrl == null){
				lifeRecoverCtrl = new LifeRecoverController();
				lifeRecoverCtrl.Initialize(_cast_pos,refData);
			}
			break;
		}
		RefUGCGlobalSkill mRef = RefUGCGlobalSkill.GetRefData(_skillID);
		int index = usingSkillIds.IndexOf(_skillID);
		// Restarts this slot's cooldown from the skill's skillCd.
		skillCds[index] = mRef.skillCd;
		if(index == 0)
		{
			isGlobalSkill_1_CanCast.Value = false;
		}
		if(index == 1)
		{
			isGlobalSkill_2_CanCast.Value = false;
		}

		isCasting = true;
	}

	/// <summary>
	/// Clears the lists and controllers. Initialize must run again before Update, because the
	/// cooldown tick reads skillCds.
	/// </summary>
	public void Destroy()
	{
		if(usingSkillIds != null)
		{
			usingSkillIds.Clear ();
			usingSkillIds = null;
		}
		if(skillCds !=null)
		{
			skillCds.Clear ();
			skillCds = null;
		}

		frostAreasCtrl = null;
		energyAreasCtrl = null;
		electromagneticAreaCtrl = null;
		particleCannonCtrl = null;
		lifeRecoverCtrl = null;
	}




}
