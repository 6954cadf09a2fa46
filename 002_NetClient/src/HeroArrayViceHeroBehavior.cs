/*
 * Drives one secondary ("vice") slot in a hero array screen. It shows that slot's hero portrait,
 * its level or lock state, and whether it is selected, all for the main slot currently chosen in a
 * shared HeroArrayBiz. Display must run first: it stores the biz, draws the slot and subscribes to
 * the biz's events, and Dispose undoes that. Dragging the hero out of the slot asks the biz to set
 * the slot's hero to 0. A level-up plays an immediate effect, then after one second a pooled
 * effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

public class HeroArrayViceHeroBehavior : MonoBehaviour
{
	[SerializeField] private int m_Slot;
	[SerializeField] private Text m_Level;
	[SerializeField] private GameObject m_LockSign;
	[SerializeField] private Text m_UnLockTip;
	[SerializeField] private GameObject m_Empty;
	[SerializeField] private HeroPortraitCtrl m_HeroHead;
	[SerializeField] private Button m_Select;
	[SerializeField] private GameObject m_SelectSign;
	[SerializeField] private Button m_ChangeHero;
	[SerializeField] private UIEffectTrigger m_EffectTrigger;
	[SerializeField] private GameObject m_LevelUpEffect;
	[SerializeField] private HeroArrayViceDragContainer m_DragContainer;
	[SerializeField] private HeroArrayViceDragBehavior m_Drag;

	private LevelUpEffect levelEffect;
	private HeroArrayBiz biz;

	public int slot {
		get { return m_Slot; }
	}

	public Text txtLevel {
		get { return m_Level; }
	}

	public GameObject lockSign {
		get { return m_LockSign; }
	}

	public Text unLockTip {
		get { return m_UnLockTip; }
	}

	public GameObject empty {
		get { return m_Empty; }
	}

	public HeroPortraitCtrl heroHead {
		get { return m_HeroHead; }
	}

	public Button select {
		get { return m_Select; }
	}

	public GameObject selectSign {
		get { return m_SelectSign; }
	}

	public Button changeHero {
		get { return m_ChangeHero; }
	}

	public UIEffectTrigger effectTrigger {
		get { return m_EffectTrigger; }
	}

	public GameObject levelUpEffect {
		get { return m_LevelUpEffect; }
	}

	public HeroArrayViceDragContainer dragContainer {
		get { return m_DragContainer; }
	}

	public HeroArrayViceDragBehavior drag {
		get { return m_Drag; }
	}

	/// <summary>
	/// Each handler is removed before it is added, so calling Display again on the same biz does
	/// not register it twice. Any exception is logged rather than thrown.
	/// </summary>
	public void Display(HeroArrayBiz _biz)
	{
		biz = _biz;
		try
		{
			int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
			DrawHeroInfo (heroId);
			DrawSlotLevel (slot);
			DrawSelectedInfo (biz.selectedViceSlot);

			biz.selectViceSlotEvent -= OnSelected;
			biz.viceSlotUpgradeEvent -= OnSlotLevelUp;
			biz.viceSlotHeroChangeEvent -= OnHeroChange;
			biz.selectMainSlotEvent -= OnMainSlotSelect;

			biz.selectViceSlotEvent += OnSelected;
			biz.viceSlotUpgradeEvent += OnSlotLevelUp;
			biz.viceSlotHeroChangeEvent += OnHeroChange;
			biz.selectMainSlotEvent += OnMainSlotSelect;

			if (drag != null) {
				drag.dragOutEvent -= OnDragEnd;
				drag.dragOutEvent += OnDragEnd;
			}

			select.onClick.RemoveAllListeners ();
			select.onClick.AddListener (SelectSlot);
			changeHero.onClick.RemoveAllListeners ();
			changeHero.onClick.AddListener (ChangeHero);
		}
		catch(Exception exception)
		{
			CatDebugger.Log(exception);
		}
	}

	/// <summary>
	/// The biz cleanup runs only after Display has stored a biz. Clearing biz at the end makes a
	/// second Dispose do nothing except detach the drag handler.
	/// </summary>
	public void Dispose()
	{
		if (drag != null) {
			drag.dragOutEvent -= OnDragEnd;
		}
		if (biz != null) {
			biz.selectMainSlotEvent -= OnMainSlotSelect;
			biz.selectViceSlotEvent -= OnSelected;
			biz.viceSlotUpgradeEvent -= OnSlotLevelUp;
			biz.viceSlotHeroChangeEvent -= OnHeroChange;
			select.onClick.RemoveAllListeners ();
			changeHero.onClick.RemoveAllListeners ();
			StopAllCoroutines ();
			if (levelEffect != null) {
				levelEffect.Stop ();
				levelEffect = null;
			}
			biz = null;
		}
	}

	private void OnEnable()
	{
		if (levelEffect != null) {
			levelEffect.Stop ();
			levelEffect = null;
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines ();
		if (levelEffect != null) {
			levelEffect.Stop ();
			levelEffect = null;
		}
	}

	private void SelectSlot()
	{
		biz.SelectViceSlot (slot);
	}

	/// <summary>
	/// The slot is selected before the candidate window opens, so the window works on this slot as
	/// a vice hero with a freshly reset candidate list.
	/// </summary>
	private void ChangeHero()
	{
		biz.SelectViceSlot (slot);
		biz.candidateType = HeroArrayBiz.CandidateType.ViceHero;
		biz.ResetCandidate ();
		Singleton<UIWindowController>.Instance.OpenWindow ("HeroArrayCandidateSelectWin", biz, null);
	}

	/// <summary>
	/// The slot number passed in is ignored. Every vice slot depends on the selected main slot, so
	/// each one redraws its hero and level.
	/// </summary>
	private void OnMainSlotSelect(int _slot)
	{
		int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
		DrawHeroInfo (heroId);
		DrawSlotLevel (slot);
	}

	/// <summary>
	/// Every slot receives this event and turns its own mark on or off, so at most the matching
	/// slot shows it.
	/// </summary>
	private void OnSelected(int _slot)
	{
		DrawSelectedInfo (_slot);
	}

	private void OnHeroChange(int _slot)
	{
		if (slot != _slot) {
			return;
		}
		int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
		DrawHeroInfo (heroId);
	}

	private void OnSlotLevelUp(int _slot)
	{
		if (slot != _slot) {
			return;
		}
		int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
		DrawHeroInfo (heroId);
		DrawSlotLevel (_slot);
		if (effectTrigger != null) {
			effectTrigger.PlayEffect ();
		}
		// The coroutine is stopped by name before it starts again, so repeated level-ups restart
		// the one-second delay instead of queueing several effects.
		StopCoroutine ("Co_DelayLevelUpEffect");
		StartCoroutine ("Co_DelayLevelUpEffect");
	}
		
	private void DrawSelectedInfo(int _slot)
	{
		selectSign.SetActive (slot == _slot);
	}

	/// <summary>
	/// Ids above 0 mean the slot is occupied; 0 or a negative id hides the portrait.
	/// </summary>
	private void DrawHeroInfo(int _heroId)
	{
		if (_heroId > 0) {
			heroHead.gameObject.SetActive(true);
            //子架位没有显示立绘，使拖动回原位效果不好
            drag.transform.position = dragContainer.transform.position;
			var heroInfo = BizHero.GetBoHeroData (_heroId);
			heroHead.SetContent (heroInfo.id, heroInfo.rankLevel, heroInfo.level, heroInfo.starLevel);
		} else {
			heroHead.gameObject.SetActive (false);
		}
	}

	private void DrawSlotLevel(int _slot)
	{
		if (slot != _slot) {
			return;
		}
		int level = biz.GetViceSlotLevel (biz.selectedMainSlot, slot);
        RefHeroArray refData = RefHeroArray.GetRefData(biz.selectedMainSlot, slot, level);

		// A level of 0 or less means locked: the lock sign and unlock tip show, and the change
		// button is hidden. Otherwise the text reads the localized description plus "+level", e.g.
		// "+3" for level 3.
		if (level <= 0) {
			txtLevel.text = GameMessage.GetLang ("HeroArrayEmpty");
			lockSign.SetActive (true);
			changeHero.gameObject.SetActive (false);
			int unlockLevel = HeroArrayBiz.GetViceSlotUnLockLevel (biz.selectedMainSlot, slot);
			unLockTip.text = GameMessage.GetLang ("HeroArrayUnlockTip", unlockLevel.ToString());
		} else {
			if (level == biz.maxLevel) {
				txtLevel.text = StringUtil.StringBuild (GameMessage.GetLang (refData.arrayDes),"+",level.ToString());
				lockSign.SetActive (false);
				changeHero.gameObject.SetActive (true);
			} else {
				txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang (refData.arrayDes),"+",level.ToString());
				lockSign.SetActive (false);
				changeHero.gameObject.SetActive (true);
			}
		}
	}
		
	/// <summary>
	/// The dragged copy is hidden and moved back to its container. Only an occupied slot sends a
	/// request, and that request sets its hero to 0.
	/// </summary>
	private void OnDragEnd()
	{
		int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
		drag.gameObject.SetActive (false);
        drag.transform.position = dragContainer.transform.position;

		if (heroId > 0) {
			biz.RequestChangeViceHero (biz.selectedMainSlot, slot, 0, ChangeViceHeroCallBack);
		}
	}

	/// <summary>
	/// Redraws from the biz whatever _ok is, so the portrait matches the stored state after both
	/// success and failure.
	/// </summary>
	private void ChangeViceHeroCallBack(bool _ok)
	{
		int heroId = biz.GetViceHeroId (biz.selectedMainSlot, slot);
		DrawHeroInfo (heroId);
	}

	/// <summary>
	/// The pooled effect is kept in levelEffect so OnDisable, OnEnable and Dispose can stop it. It
	/// is parented under the levelUpEffect anchor with zero offset, no rotation and unit scale.
	/// </summary>
	private IEnumerator Co_DelayLevelUpEffect()
	{
		yield return new WaitForSeconds (1f);
		levelEffect = LevelUpEffectPool.RequireLevelUpEffect ();
		levelEffect.transform.SetParentEx (levelUpEffect.transform, Vector3.zero, Quaternion.identity, Vector3.one);
		levelEffect.Trigger ();
	}
}
