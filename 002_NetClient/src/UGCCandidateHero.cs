/*
 * Shows one hero as a selectable entry for a tile-edit biz and keeps its checkmark in step with
 * the biz's selected hero. Child controls are looked up on first display. Clicking the entry
 * either cancels the current selection or asks the biz to select this hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCandidateHero : MonoBehaviour {
    private GameObject goSelected;
    private GameObject goMask;
    private Text txtStationing;
    private HeroPortraitCtrl heroPortraitCtrl;
    private Button btnSelect;

    private bool isAlreadyBindcontroller = false;

    private int heroId;
    private UGCTileEditBiz biz;

    private void BindController() {
        goSelected = transform.Find("Img_CheckMark").gameObject;
        goMask = transform.Find("Img_Selected").gameObject;
        txtStationing = gameObject.GetChildControl<Text>("Txt_Stationing");
        heroPortraitCtrl = gameObject.GetChildControl<HeroPortraitCtrl>("Hero");
        btnSelect = GetComponent<Button>();

        isAlreadyBindcontroller = true;
    }

    /// <summary>
    /// DisplayHeroInfo runs before the button is touched because it binds the controls, including
    /// btnSelect, on first use. The handler is removed before it is added, and listeners are
    /// cleared, so calling Init again on a reused entry does not stack handlers.
    /// </summary>
    public void Init(int _heroId, UGCTileEditBiz _biz) {
        heroId = _heroId;
        biz = _biz;
        DisplayHeroInfo();
        biz.SelectedHeroChangeEvent -= OnSelectedHeroChange;
        biz.SelectedHeroChangeEvent += OnSelectedHeroChange;

        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(Button_OnClick);
    }

    /// <summary>
    /// Needs Init to have run first, since it uses the stored biz and the bound button.
    /// </summary>
    public void Dispose() {
        biz.SelectedHeroChangeEvent -= OnSelectedHeroChange;
        btnSelect.onClick.RemoveAllListeners();
    }

    private void DisplayHeroInfo() {
        if(!isAlreadyBindcontroller) {
            BindController();
        }

        // The stationing label shows when the biz reports this hero as stationed elsewhere.
        txtStationing.gameObject.SetActive(biz.IsOtherStationHero(heroId));
        goSelected.SetActive(biz.selectedHero == heroId);
        goMask.SetActive(biz.selectedHero == heroId);
        var _heroInfo = HeroModule.BizHero.GetBoHeroData(heroId);
        heroPortraitCtrl.SetContent(_heroInfo.id, _heroInfo.rankLevel, _heroInfo.level, _heroInfo.starLevel);
    }

    private void OnSelectedHeroChange() {
        goSelected.SetActive(biz.selectedHero == heroId);
        goMask.SetActive(biz.selectedHero == heroId);
    }

    /// <summary>
    /// Tapping the selected hero tries to cancel it, ignoring the error code. Any other hero tries
    /// to be selected; error 2 shows the "HeroStationTips_1" tip, while error 1 shows nothing.
    /// </summary>
    private void Button_OnClick() {
        if(heroId == biz.selectedHero) {
            int errorId;
            biz.TryCancelSelectedHero(heroId, out errorId);
        } else {
            int errorId;
            if(!biz.TrySelectHero(heroId, out errorId)) {
                switch(errorId) {
                    case 1:
                        break;
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("HeroStationTips_1"), 200f, 1f);
                        break;
                }
            }
        }
    }
}
