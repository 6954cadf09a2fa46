/*
 * A clickable hero entry in a team-edit list: it binds one hero record and a TeamEditBiz, then
 * shows the hero's name, power, quality colour, break level, type icon and any boss damage ratio,
 * and switches between selected, unselected and substitute looks. InitCtrl must run after Awake
 * and before any click, because clicks and refreshes read biz and heroInfo. It subscribes to the
 * biz's substitution-list change event so each entry recomputes its state when the team changes,
 * and it unsubscribes on destroy. A click asks the biz to add or remove the hero.
 */
using static HeroModule;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TeamChangeHeroInfo : MonoBehaviour, IPointerClickHandler
{
	private Text txtName;

	private Text txtPower;

	private Image imgHeroType;

	private HeroPortraitCtrl heroProtrait;

	private GameObject goSelectedSign;

	private GameObject goSelectedBg;

	private GameObject goUnSelectedBg;

	private GameObject goDmgBonus;

	private Text txtDamageBonus;

	private GameObject goSubstitutionSelected;

	private bool selected;

	private BoHeroInfoStruct heroInfo;

	private TeamViewHeroData mTeamEditHeroData;

	private TeamEditBiz biz;

	private List<IDisposable> subscribe = new List<IDisposable>();

	/// <summary>
	/// Child objects are found by fixed paths, so renaming a child makes Find return null and the
	/// .gameObject access throw.
	/// </summary>
	private void Awake()
	{
		this.txtName = UGUITool.GetChildControl<Text>(base.gameObject, "Go_Name/Txt_HeroName");
		this.txtPower = UGUITool.GetChildControl<Text>(base.gameObject, "Go_Power/Txt_PowerNum");
		this.goSelectedSign = base.transform.Find("Img_Adorn").gameObject;
		this.goSelectedBg = base.transform.Find("Img_Selected").gameObject;
		this.goUnSelectedBg = base.transform.Find("Img_Bg").gameObject;
		this.heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrl>(base.gameObject, "Go_HeroIcon");
		this.imgHeroType = UGUITool.GetChildControl<Image>(base.gameObject, "Go_Name/Img_HeroType");
		this.goDmgBonus = base.transform.Find("Go_DmgBonus").gameObject;
		this.txtDamageBonus = UGUITool.GetChildControl<Text>(base.gameObject, "Go_DmgBonus/Txt_Num");
		this.goSubstitutionSelected = base.transform.Find("Img_SubstitutionSelected").gameObject;
	}

	public void InitCtrl(BoHeroInfoStruct _heroInfo, TeamEditBiz _teamEditBiz)
	{
		this.heroInfo = _heroInfo;
		this.biz = _teamEditBiz;
		List<HeroOrder> mHeroOrderList = _teamEditBiz.mHeroOrderList;
		this.selected = false;
		// The hero counts as selected when any order slot's mInHeroId equals its id; slots holding
		// 0 are skipped.
		for (int j = 0; j < mHeroOrderList.Count; j++)
		{
			if (mHeroOrderList[j].mInHeroId.Value != 0)
			{
				if (mHeroOrderList[j].mInHeroId.Value == this.heroInfo.id)
				{
					this.selected = true;
				}
			}
		}
		// Subscribing again on a second InitCtrl call would add a second handler for the same
		// entry.
		_teamEditBiz.OnSubstitutionListChangeHandler += new TeamEditBiz.SubstitutionListChangeHandler(this.OnSelectedHeroChange);
		// Recomputes the selection from the order list and applies the matching visuals through
		// SetSelected.
		this.OnSelectedHeroChange();
		this.ShowPlayerInfo();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		UIRootTwoD.Instance.SendUseInteractiveDataToPhp(base.gameObject);
		this.ClickAction();
	}

	private void OnDestroy()
	{
		if (this.biz != null)
		{
			this.biz.OnSubstitutionListChangeHandler -= new TeamEditBiz.SubstitutionListChangeHandler(this.OnSelectedHeroChange);
		}
	}

	private void OnDisable()
	{
		// Disposes whatever subscriptions were collected in subscribe each time the entry is
		// disabled.
		UGUITool.DisposeSubscribeList(this.subscribe);
	}

	private void ShowPlayerInfo()
	{
		RefActor refData = RefActor.GetRefData(this.heroInfo.id);
		RefRankInfo refData2 = RefRankInfo.GetRefData(this.heroInfo.id, this.heroInfo.rankLevel);
		this.txtPower.text = BizHero.GetFightPower(this.heroInfo.id).ToString();
		string @lang = GameMessage.GetLang(refData.Name);
		this.txtName.color = Constant.QualityColor[refData2.Quality];
		if (this.heroInfo.breakLevel > 0)
		{
			// The shown break level is capped by config, e.g. breakLevel 7 with HeroBreakMaxLevel
			// 5 shows the name followed by " +5".
			int shownBreakLevel = Mathf.Clamp(this.heroInfo.breakLevel, 0, RefGeneral.GetIntValue("HeroBreakMaxLevel", 0));
			this.txtName.text = StringUtil.StringBuild(new object[]
			{
				@lang,
				" +",
				shownBreakLevel
			});
		}
		else
		{
			this.txtName.text = @lang;
		}
		float damageRatio = 1f;
		// The boss-invade ratio wins over the world-boss ratio; either is shown with one decimal,
		// e.g. 2 becomes "2.0".
		if (this.biz.TryGetBossInvadeDamageRatio(this.heroInfo.id, out damageRatio))
		{
			this.goDmgBonus.SetActive(true);
			this.txtDamageBonus.text = damageRatio.ToString("f1");
		}
		else if (this.biz.TryGetWorldBossDamageRatio(this.heroInfo.id, out damageRatio))
		{
			this.goDmgBonus.SetActive(true);
			this.txtDamageBonus.text = damageRatio.ToString("f1");
		}
		else
		{
			this.goDmgBonus.SetActive(false);
		}
		this.heroProtrait.SetContent(this.heroInfo.id, this.heroInfo.rankLevel, this.heroInfo.level, this.heroInfo.starLevel);
		// PrimaryAttrType is 1-based, so type 1 reads element 0 of the key set.
		RefIcon.SetSprite(this.imgHeroType, Constant.HeroPrimaryAttributeKeySet[(int)(refData.PrimaryAttrType - 1)]);
	}

	private void ClickAction()
	{
		// A hero already in the team or on the substitution list is removed on click; any other
		// hero is added.
		if (this.selected || this.biz.mBattleTeamBiz.IsInSubstitutionList(this.heroInfo.id))
		{
			if (this.biz.UnSelectedHero(this.heroInfo.id))
			{
				// The sound plays only when the biz reports that the change succeeded.
				FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ hero_change", default(Vector3));
			}
		}
		else if (this.biz.SelectedHero(this.heroInfo))
		{
			FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ hero_change", default(Vector3));
		}
	}

	private void OnSelectedHeroChange()
	{
		List<HeroOrder> mHeroOrderList = this.biz.mHeroOrderList;
		bool selected = false;
		for (int i = 0; i < mHeroOrderList.Count; i++)
		{
			if (mHeroOrderList[i].mInHeroId.Value == this.heroInfo.id)
			{
				selected = true;
			}
		}
		this.SetSelected(selected);
	}

	private void SetSelected(bool selected)
	{
		this.selected = selected;
		// The adorn sign shows for team members and substitutes alike, while the substitution
		// highlight shows only for substitutes.
		this.goSelectedSign.SetActive(selected || this.biz.mBattleTeamBiz.IsInSubstitutionList(this.heroInfo.id));
		this.goSelectedBg.SetActive(selected);
		this.goSubstitutionSelected.SetActive(this.biz.mBattleTeamBiz.IsInSubstitutionList(this.heroInfo.id));
		this.goUnSelectedBg.SetActive(!selected);
		// Moving the selected background first and then the unselected one leaves the unselected
		// one at index 0 and the selected one at index 1, behind all other children.
		this.goSelectedBg.transform.SetAsFirstSibling();
		this.goUnSelectedBg.transform.SetAsFirstSibling();
	}
}
