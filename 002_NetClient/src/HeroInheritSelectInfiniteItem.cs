using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

/// <summary>
/// A recycled row of the inherit hero choice: the hero's portrait and name, a mark on the one
/// already chosen and on heroes the player does not own. A click chooses the hero for the inherit
/// and closes the choice window.
/// </summary>
public class HeroInheritSelectInfiniteItem : InfiniteItem
{
    private HeroPortraitCtrl heroPortrait;
    private Text txtHeroName;
    private GameObject goSelected;
    private GameObject goNotOwned;
    private Button btnSelect;
    /// <summary>
    /// The list the row belongs to (set when the list binds its rows).
    /// </summary>
    protected HeroInheritSelectScrollRect heroInheritSelectScrollRect
    {
        get { return (HeroInheritSelectScrollRect)scrollRect; }
    }
    private HeroInheritBiz.CandidateInfo info;

    protected override void Awake()
    {
        heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrl>(this.gameObject, "Go_Hero/HeroHeadPortraitCtrl");
        txtHeroName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Hero/Txt_HeroName");
        goSelected = transform.Find("Go_Hero/Img_Selected").gameObject;
        goNotOwned = transform.Find("Go_Hero/Img_NotOwned").gameObject;
        btnSelect = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Select");
        btnSelect.onClick.AddListener(BtnSelect_OnClick);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        btnSelect.onClick.RemoveAllListeners();
    }

    public void Init(HeroInheritBiz.CandidateInfo _info)
    {
        info = _info;
        // An owned hero shows the player's own rank, level and stars; another one only its icon
        // on the blank frame, with no level or stars.
        if (_info.isActived)
        {
            BoHeroInfoStruct hero = BizHero.GetBoHeroData(_info.heroId);
            heroPortrait.SetContent(hero.id, hero.rankLevel, hero.level, hero.starLevel);
        }
        else
        {
            heroPortrait.SetHeroIcon(_info.heroId);
            heroPortrait.SetBlankRank();
            heroPortrait.SetLevel(0);
            heroPortrait.SetStarLevel(0);
        }
        txtHeroName.text = GameMessage.GetLang(RefActor.GetRefData(_info.heroId).Name);
        goSelected.SetActive(_info.isSelected);
        goNotOwned.SetActive(!_info.isActived);
    }

    private void BtnSelect_OnClick()
    {
        if (info == null)
        {
            return;
        }
        heroInheritSelectScrollRect.Biz().SelectCandidate(info);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritSelectedWin", true);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        ShowOrHide(heroInheritSelectScrollRect.GetNext());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        ShowOrHide(heroInheritSelectScrollRect.GetLast());
    }

    /// <summary>
    /// Past either end of the list there is no candidate and the row hides.
    /// </summary>
    private void ShowOrHide(HeroInheritBiz.CandidateInfo _info)
    {
        if (_info != null)
        {
            Init(_info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
