/*
 * Drives one entry in a list of heroes that can be assigned to a building station, working through
 * a shared BuildingStationBiz. StartUp caches the hero id and fills the portrait, the two
 * attribute icons, the name and the attribute value. It also subscribes the entry to the biz's
 * count-change event. Clicking the entry adds or removes the hero through the biz, playing a sound
 * on success or showing a tip when the station is full. Each count change makes every subscribed
 * entry re-read its own selection state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StationCandidateController : MonoBehaviour, IPointerClickHandler
{
    #region Inspector
    public Image imgBg;
    public Image imgSelectedSign;
    public Text txtName;
    public Image imgPrimaryAttrType01;
    public Image imgPrimaryAttrType02;
    public Text txtAttribute;
    public HeroPortraitCtrl heroProtrait;
    #endregion

    #region Data
    private int heroId;
    private BuildingStationBiz biz;
    #endregion

    #region Interface
    public void StartUp(BuildingStationBiz.StationCandidateInfo _info, BuildingStationBiz _biz)
    {
        biz = _biz;

        // 缓存英雄ID
        heroId = _info.heroId;

        // 获取英雄数据
        HeroModule.BoHeroInfoStruct hero = HeroModule.BizHero.GetBoHeroData(heroId);

        // 刷新显示
        UpdateInfo(hero, _info, biz.IsHeroAlreadySelected(heroId));

        // 事件
        biz.StationHeroesCountChangeEvent -= OnStationHeroChange;
        // Removing the handler before adding it keeps repeated StartUp calls on a reused entry
        // from subscribing twice.
        biz.StationHeroesCountChangeEvent += OnStationHeroChange;
    }
    #endregion

    #region Events
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
        // The interaction is reported after the click has been handled.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
    }
    #endregion

    #region Local functional methods
    private void UpdateInfo(HeroModule.BoHeroInfoStruct _hero, BuildingStationBiz.StationCandidateInfo _info, bool _selected)
    {
        // 刷新选中状态
        SetSelected(_selected);

        // 获取处理数据
        RefActor refActor = RefActor.GetRefData(_hero.id);
        // Rank info is looked up by id and rank level, and it supplies the quality used to colour
        // the name.
        RefRankInfo refRIdata = RefRankInfo.GetRefData(_hero.id, _hero.rankLevel);

        // 刷新头像
        heroProtrait.SetContent(_hero.id,
                                _hero.rankLevel,
                                _hero.level,
                                _hero.starLevel);

        // 刷新职业
        switch (refActor.PrimaryAttrType)
        {
            // The first icon shows the hero's own primary attribute. Con uses its own icon key,
            // and any other value leaves the previous sprite in place.
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Int");
                break;
            case PrimaryAttrType.Con:
                RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Attribute_Manual");
                break;
        }

        // 刷新主属性
        switch (biz.buildingInfo.HeroProperty)
        {
            // The second icon shows the attribute that the building asks for, read from the biz's
            // building info.
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Int");
                break;
            case PrimaryAttrType.Con:
                RefIcon.SetSprite(imgPrimaryAttrType02, "Icon_Attribute_Manual");
                break;
        }

        // 刷新名字
        txtName.text = GameMessage.GetLang(refActor.Name);
        // Quality is used directly as an index, so it must fall within Constant.QualityColor.
        txtName.color = Constant.QualityColor[refRIdata.Quality];
        if (_hero.breakLevel > 0)
        {
            // A break level of 2 turns the name into "Name +2"; a break level of zero leaves the
            // name plain.
            txtName.text = StringUtil.StringBuild(txtName.text, " +", _hero.breakLevel);
        }

        // 刷新属性
        txtAttribute.text = _info.primaryAttrValue.ToString();
    }

    private void OnClick()
    {
        // A hero that is already selected is removed; any other hero is added.
        if (biz.IsHeroAlreadySelected(heroId))
        {
            // 取消选中的英雄
            if (biz.TryRemoveSelectedHero(heroId))
            {
                // 成功时刷新按钮状态
                FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_ hero_change", Vector3.one);
            }
        }
        else
        {
            // 添加待选中的英雄
            int errCode = 0;
            // On failure, errCode gives the reason. Only code 1 shows a tip, and other codes fail
            // silently.
            if (biz.TryAddSelectedHero(heroId, out errCode))
            {
                // 成功时刷新按钮状态
                FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_ hero_change", Vector3.one);
            }
            else
            {
                switch (errCode)
                {
                    // 满员
                    case 1:
                        // 提示
                        GameMessage.TipsMessage(GameMessage.GetLang("NoMoreGarrisonHero"), 200, 1.0f);
                        break;
                }
            }
        }
    }

    private void OnStationHeroChange()
    {
        // The state is re-read from the biz rather than flipped locally, so the highlight stays
        // correct no matter which entry caused the change.
        SetSelected(biz.IsHeroAlreadySelected(heroId));
    }

    private void SetSelected(bool _selected)
    {
        // Selection shows through both the background sprite and the visibility of the selected
        // sign.
        RefIcon.SetSprite(imgBg, _selected ? "StationCandidateSelectedBG" : "StationCandidateNormalBG");
        imgSelectedSign.gameObject.SetActive(_selected);
    }
    #endregion
}
