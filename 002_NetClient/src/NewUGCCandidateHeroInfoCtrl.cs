/*
 * Shows one candidate hero in a list, with a name carrying a rank suffix, fight power, portrait
 * and primary-attribute icon. InitCtrl stores the hero and the NewUGCCandidateBiz and redraws.
 * Clicking the entry asks the biz to station this hero by id. Awake also draws, but returns early
 * while no hero is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static HeroModule;

public class NewUGCCandidateHeroInfoCtrl : MonoBehaviour,IPointerClickHandler
{
	private Text mTxtHeroName;
	private Text mTxtPower;
	private Image mImgHeroType;
	private HeroPortraitCtrl heroProtrait;

	private BoHeroInList mHeroInfo;
	private NewUGCCandidateBiz mNewUGCCandidateBiz;

	private void Awake()
	{
		mTxtHeroName = UGUITool.GetChildControl<Text>(gameObject,"Go_Name/Txt_HeroName");
		mTxtPower = UGUITool.GetChildControl<Text>(gameObject,"Go_Power/Txt_PowerNum");
		heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject,"Go_HeroIcon");
		mImgHeroType = UGUITool.GetChildControl<Image>(gameObject,"Go_Name/Img_HeroType");

		ShowPlayerInfo();
	}

	public void OnPointerClick (PointerEventData eventData )
	{
		// Depends on InitCtrl having set both the hero and the biz.
		mNewUGCCandidateBiz.StationHero(mHeroInfo.id);
	}

	public void InitCtrl(BoHeroInList heroInfo,NewUGCCandidateBiz biz)
	{
		mHeroInfo = heroInfo;
		mNewUGCCandidateBiz = biz;
		ShowPlayerInfo();
	}

	private void ShowPlayerInfo()
	{
		if(mHeroInfo == null)
			return;

		RefActor refActor = RefActor.GetRefData(mHeroInfo.id);
		mTxtPower.text = HeroModule.BizHero.GetFightPower(mHeroInfo.id).ToString();

		string name = RefLanguage.GetLanguage(refActor.Name).Content;
		
		// Rank 0 gets no suffix. At the configured maximum rank, the suffix of one rank lower is
		// used: with MaxHeroRankLevel 10, rank 10 reads the rank-9 entry, while rank 7 reads its
		// own.
		if(mHeroInfo.rankLevel.Value > 0)
		{
			int adjustRankLv = mHeroInfo.rankLevel.Value != RefGeneral.GetIntValue("MaxHeroRankLevel", 0) ? mHeroInfo.rankLevel.Value : RefGeneral.GetIntValue("MaxHeroRankLevel", 0) - 1;
			RefRankInfo refRankInfo = RefRankInfo.GetRefData(mHeroInfo.id,adjustRankLv);
			name += refRankInfo.NameSuffix;
		}
		
		mTxtHeroName.text = name;
		mTxtHeroName.color = Constant.CatColorWhite;

		heroProtrait.SetContent(mHeroInfo.id,mHeroInfo.rankLevel.Value,mHeroInfo.level.Value,mHeroInfo.starLevel.Value);

		// Attribute types other than Str, Dex and Int leave the type icon unchanged.
		switch(refActor.PrimaryAttrType)
		{
		case PrimaryAttrType.Str:
			RefIcon.SetSprite(mImgHeroType,"Icon_Str");
			break;
		case PrimaryAttrType.Dex:
			RefIcon.SetSprite(mImgHeroType,"Icon_Dex");
			break;
		case PrimaryAttrType.Int:
			RefIcon.SetSprite(mImgHeroType,"Icon_Int");
			break;
		}


	}
}
