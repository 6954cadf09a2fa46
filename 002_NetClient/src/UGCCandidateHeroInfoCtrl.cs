/*
 * Displays one candidate hero as a clickable entry showing its name with a rank suffix, fight
 * power, portrait and primary-attribute icon. Clicking the entry asks CampEditBiz to station that
 * hero. InitCtrl supplies the hero and the business object and redraws the entry. Awake finds the
 * child widgets and draws again, which returns at once if no hero data has been set yet.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using static HeroModule;

public class UGCCandidateHeroInfoCtrl : MonoBehaviour, IPointerClickHandler
{
    private Text mTxtHeroName;
    private Text mTxtPower;
    private Image mImgHeroType;
    private HeroPortraitCtrl heroProtrait;

    private BoHeroInList mHeroInfo;
    private CampEditBiz mCampEditBiz;
    private void Awake()
    {
        mTxtHeroName = UGUITool.GetChildControl<Text>(gameObject, "Go_Name/Txt_HeroName");
        mTxtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_PowerNum");
        heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_HeroIcon");
        mImgHeroType = UGUITool.GetChildControl<Image>(gameObject, "Go_Name/Img_HeroType");
        ShowPlayerInfo();
    }

    /// <summary>
    /// Relies on InitCtrl having set both fields. The hero id is passed to StationHero unchanged.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        mCampEditBiz.StationHero(mHeroInfo.id);
    }

    public void InitCtrl(BoHeroInList heroInfo, CampEditBiz campEditBiz)
    {
        mHeroInfo = heroInfo;
        mCampEditBiz = campEditBiz;
        ShowPlayerInfo();
    }
    private void ShowPlayerInfo()
    {
        if (mHeroInfo == null)
        {
            return;
        }
        RefActor actor = RefActor.GetRefData(mHeroInfo.id);
        mTxtPower.text = HeroModule.BizHero.GetFightPower(mHeroInfo.id).ToString();
        string name = RefLanguage.GetLanguage(actor.Name).Content;
        // At the top rank the suffix is looked up one level lower. With MaxHeroRankLevel 10, rank
        // 10 uses the rank-9 entry while rank 4 uses rank 4. Rank 0 gets no suffix.
        if (mHeroInfo.rankLevel.Value > 0)
        {
            int rankLevelTemp = mHeroInfo.rankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel") ? RefGeneral.GetIntValue("MaxHeroRankLevel") - 1 : mHeroInfo.rankLevel.Value;
            RefRankInfo rankInfo = RefRankInfo.GetRefData(mHeroInfo.id, rankLevelTemp);
            name += rankInfo.NameSuffix;
        }
        mTxtHeroName.text = name;
        mTxtHeroName.color = Constant.CatColorWhite;
        heroProtrait.SetContent(mHeroInfo.id, mHeroInfo.rankLevel.Value, mHeroInfo.level.Value, mHeroInfo.starLevel.Value);

        // Any attribute type other than the three listed leaves the icon's previous sprite
        // unchanged.
        switch (actor.PrimaryAttrType)
        {
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(mImgHeroType, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(mImgHeroType, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(mImgHeroType, "Icon_Int");
                break;
        }
    }

}
