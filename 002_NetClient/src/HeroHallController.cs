/*
 * Hero hall building controller. It keeps a luck-draw bubble in step with the gold and diamond
 * free-draw flags, and an activity bubble in step with the hall's activity state. While the hall
 * is viewed during an activity luck draw, it plays a cloud effect. When the VIP level changes, it
 * builds a soul-box entrance model. The VIP subscription made in Init and the two flag
 * subscriptions made in RegBubbleProcessor share one list, which UnRegBubbleProcessor disposes in
 * one call. Every callback dereferences heroHall, so Init must have set it first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class HeroHallController : BuildingController
{
	private Transform heroSoulBoxPoint;

	private Transform activityHeroEffectMountPoint;

	private GameObject goHeroSoulBoxEnterance;

	/// <summary>
	/// Shared by Init and RegBubbleProcessor and emptied through UGUITool.DisposeSubscribeList when
	/// bubbles are unregistered.
	/// </summary>
	private List<IDisposable> subscribe = new List<IDisposable>();

	private HeroHall heroHall;

	private LuckDrawData luckDrawData;

	/// <summary>
	/// Material put on the entrance model's skinned mesh; OnDestroy drops this reference.
	/// </summary>
	private Material heroSoulBoxEntranceMaterail;

	public override void Init(BuildingBase _buildingBiz)
	{
		// Assigned before base.Init so heroHall is already set when the bubble and view callbacks
		// below use it.
		heroHall = _buildingBiz as HeroHall;
		// Both child lookups run only while the field is null, so a repeated Init keeps the
		// transforms already found.
		if(activityHeroEffectMountPoint == null)
		{
			activityHeroEffectMountPoint = transform.Find("SummonPool/MountPoint");
		}
		if(heroSoulBoxPoint == null)
		{
			heroSoulBoxPoint = transform.Find("HeroSoulBoxEntrancePoint");
		}
		// Each VIP level change retries building the soul-box entrance; the level value itself is
		// not used.
		subscribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x => 
		                                                          {
			OnVipLevelChange(x);
		}));
		base.Init(_buildingBiz);
	}

	public override void View(System.Action _callBack)
	{
		base.View(_callBack);
		// The mount point can be null if the child was not found under SummonPool, so the effect
		// is skipped then.
		if(activityHeroEffectMountPoint != null && heroHall.isInActivityLuckDraw)
		{
			Singleton<SFXPlay>.Instance.Play(activityHeroEffectMountPoint.gameObject, "E_Chouka_ActivityStatue_Cloud_01", 1, true, false);
		}
	}

	public override void StopView(System.Action _callBack)
	{
		base.StopView(_callBack);
		// Stops the effect whether or not it was started, so leaving the view never leaves the
		// cloud playing.
		if(activityHeroEffectMountPoint != null)
		{
			Singleton<SFXPlay>.Instance.Stop(activityHeroEffectMountPoint.gameObject);
		}
	}

	protected override void OnDestroy()
	{
		if(activityHeroEffectMountPoint != null)
		{
			Singleton<SFXPlay>.Instance.Stop(activityHeroEffectMountPoint.gameObject);
		}
		heroSoulBoxEntranceMaterail = null;
		base.OnDestroy();
	}

	protected override void RegBubbleProcessor()
	{
		base.RegBubbleProcessor();
		ILuckDrawData _iLuckDrawData = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
		luckDrawData = _iLuckDrawData.GetLuckDrawData();
		// Both free flags drive the same LuckDraw bubble; each handler also reads the other flag,
		// so the bubble stays up while either draw is free.
		subscribe.Add(luckDrawData.IsGoldFree.Subscribe(x => 
		                                                {
			OnGoldLuckDrawFreeChange(x);
		}));
		subscribe.Add(luckDrawData.IsDiaFree.Subscribe(x => 
		                                               {
			OnDiamondLuckDrawFreeChange(x);
		}));
		// Sets the activity bubble at once, then the state-change event keeps it current.
		if(heroHall.isInActivityLuckDraw && heroHall.isConditionalStageReached)
		{
			CreatBubble(BuildingBubble.ActivityLuckDraw);
		}
		else
		{
			DestroyBubble(BuildingBubble.ActivityLuckDraw);
		}
		heroHall.ActivityLuckDrawStateChangeEvent += OnActivityLuckdrawStateChange;

	}

	protected override void UnRegBubbleProcessor()
	{
		base.UnRegBubbleProcessor();
		// Unhooks the event before disposing, so no handler runs on a controller whose bubbles are
		// gone.
		heroHall.ActivityLuckDrawStateChangeEvent -= OnActivityLuckdrawStateChange;
		UGUITool.DisposeSubscribeList(subscribe);
	}

	private void OnActivityLuckdrawStateChange()
	{
		if(heroHall.isInActivityLuckDraw && heroHall.isConditionalStageReached)
		{
			CreatBubble(BuildingBubble.ActivityLuckDraw);
		}
		else
		{
			DestroyBubble(BuildingBubble.ActivityLuckDraw);
		}
	}

	private void OnGoldLuckDrawFreeChange(bool _value)
	{
		// Example: stage reached, gold not free, diamond free gives CreatBubble. If the stage is
		// not reached, the bubble is destroyed whatever the flags are.
		if(!heroHall.isConditionalStageReached || (!_value && !luckDrawData.IsDiaFree.Value))
		{
			DestroyBubble(BuildingBubble.LuckDraw);
		}
		else
		{
			CreatBubble(BuildingBubble.LuckDraw);
		}
	}

	private void OnDiamondLuckDrawFreeChange(bool _value)
	{
		if(!heroHall.isConditionalStageReached || (!_value && !luckDrawData.IsGoldFree.Value))
		{
			DestroyBubble(BuildingBubble.LuckDraw);
		}
		else
		{
			CreatBubble(BuildingBubble.LuckDraw);
		}
	}

	private void ActivateHeroSoulBoxEnterance()
	{
		try
		{
			// Builds at most one entrance; once created, later VIP changes do nothing.
			if(goHeroSoulBoxEnterance == null)
			{
				// Nothing happens while the soul box is not active; the next VIP change checks
				// again.
				if(heroHall.IsHeroSoulBoxAcitivited())
				{
					GameObject go =
						Singleton<LocalAssetMgr>.Instance.Load_Actor(9999, false);
					Animator anim = go.GetComponent<Animator>();
					anim.runtimeAnimatorController =
						Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController("Exhibition_9999_Animator_Controller");
					SkinnedMeshRenderer skinMesh = go.transform.Find("Race_9999").GetComponent<SkinnedMeshRenderer>();
					heroSoulBoxEntranceMaterail =
						Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_9999_GUI");
					skinMesh.material = heroSoulBoxEntranceMaterail;
					goHeroSoulBoxEnterance = GameObject.Instantiate(go);
					// The clone, not the loaded actor, goes under heroSoulBoxPoint with zero
					// position, identity rotation and unit scale.
					goHeroSoulBoxEnterance.transform.SetParentEx(heroSoulBoxPoint, Vector3.zero, Quaternion.identity, Vector3.one);
				}
			}
		}
		catch(System.Exception e)
		{
			// A failure before the clone is assigned leaves goHeroSoulBoxEnterance null, so a
			// later VIP change tries again.
			CatDebugger.Log(e);
		}
	}

	private void OnVipLevelChange(int _level)
	{
		ActivateHeroSoulBoxEnterance();
	}


}
