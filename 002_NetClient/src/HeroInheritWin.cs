/*
 * Runs a window where the player chooses a sender hero and an accepter hero and pays diamonds or
 * gold to inherit from one to the other. AddSubscribe takes the HeroInheritBiz from windowBiz, and
 * OnAfterOpen and every later handler use it. Two InheritCandidate helpers each draw one slot and
 * open a selection window through that biz. Biz selection events, currency subscriptions and the
 * cost toggles lead to RefreshWindowInfo or the cost-color handlers, which redraw slots, costs,
 * the inherit button's gray state and the preview button. A confirmed inherit sends a request, and
 * a success plays an effect, waits three seconds and opens a result window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroInheritWin : UIBaseWindow
{
    #region 界面Component
    private GameObject goSender;
    private GameObject goAccepter;
    private InheritCandidate inheritSender;
    private InheritCandidate inheritAccepter;
    private Button btnPreview;
    private Button btnInHerit;
    private ImageEffect imgInHerit;
    private Text txtDiamondTitle;
    private Text txtGoldTitle;
    private Toggle togDiamond;
    private Toggle togGold;
    private Text txtDiamondCost;
    private Text txtGoldCost;
    #endregion

    /// <summary>
    /// Shared with both InheritCandidate helpers and any opened child window. It holds the selected
    /// hero ids (0 means none), the chosen payment type, and the costs and checks.
    /// </summary>
    private HeroInheritBiz biz;

    /// <summary>
    /// Drives one hero slot, sender or accepter. BindController must run before Init, DrawHeroInfo
    /// or Dispose, because those use the controls it looks up.
    /// </summary>
    class InheritCandidate
    {
        private GameObject parent;
        private HeroPortraitCtrl heroController;
        private Text txtHeroName;
        private Image imgPlus;
        private Button btnAdd;

        private HeroInheritBiz biz;
        private HeroInheritBiz.CandidateType candidateType;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            heroController = parent.GetChildControl<HeroPortraitCtrl>("HeroHeadPortraitCtrl");
            txtHeroName = parent.GetChildControl<Text>("Txt_HeroName");
            btnAdd = parent.GetChildControl<Button>("Btn_Add");
            imgPlus = parent.GetChildControl<Image>("Btn_Add/Img_Add");
        }

        /// <summary>
        /// Stores which side this slot represents, so a click on the add button asks the biz for
        /// candidates of that side.
        /// </summary>
        public void Init(HeroInheritBiz _biz, HeroInheritBiz.CandidateType _candidateType)
        {
            biz = _biz;
            candidateType = _candidateType;

            btnAdd.onClick.AddListener(BtnAdd_OnClick);
        }

        /// <summary>
        /// Removes every click listener on the add button, including any not added by Init.
        /// </summary>
        public void Dispose()
        {
            btnAdd.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// An id of 0 marks an empty slot: the plus icon shows, the name clears and the portrait
        /// gets all zeros. Any other id looks up reference data by id and rank.
        /// </summary>
        public void DrawHeroInfo(HeroModule.BoHeroInfoStruct _hero)
        {
            if (_hero.id == 0)
            {
                imgPlus.gameObject.SetActive(true);
                txtHeroName.text = string.Empty;

                heroController.SetContent(0, 0, 0, 0);
            }
            else
            {
                imgPlus.gameObject.SetActive(false);
                RefActor _refHero = RefActor.GetRefData(_hero.id);
                RefRankInfo _refCharRank = RefRankInfo.GetRefData(_hero.id, _hero.rankLevel);
                string _heroName = GameMessage.GetLang(_refHero.Name);
                // The break level is appended only when positive, so a name "N" with breakLevel 2
                // shows "N+2", and with 0 it shows just "N".
                txtHeroName.text = _hero.breakLevel <= 0 ? _heroName : StringUtil.StringBuild(_heroName, "+", _hero.breakLevel);
                // The name color is picked from Constant.QualityColor, indexed by the quality of
                // the hero's current rank entry.
                txtHeroName.color = Constant.QualityColor[_refCharRank.Quality];

                heroController.SetContent(_hero.id, _hero.rankLevel, _hero.level, _hero.starLevel);
            }
        }

        private void BtnAdd_OnClick()
        {
            List<HeroInheritBiz.CandidateInfo> _candidateList;
            // When the biz has candidates for this side, the selection window opens with a new biz
            // that holds the list and this window's biz. Otherwise the player only sees a tip.
            if (biz.TryGetCandidateList(candidateType, out _candidateList))
            {
                HeroInheritSelectedBiz _inheritSelectedBiz = new HeroInheritSelectedBiz(_candidateList, biz);
                Singleton<UIWindowController>.Instance.OpenWindow("HeroInheritSelectedWin", _inheritSelectedBiz);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("InheritNullTips"), 200, 1);
            }
        }
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // goSender and goAccepter are the same objects passed to the two BindController calls
        // below. Later they act as anchors for stopping and playing effects.
        goSender = transform.Find("Go_HeroInherit/Go_HeroInfo/Go_HeroInfo0").gameObject;
        goAccepter = transform.Find("Go_HeroInherit/Go_HeroInfo/Go_HeroInfo1").gameObject;
        inheritSender = new InheritCandidate();
        inheritSender.BindController(transform.Find("Go_HeroInherit/Go_HeroInfo/Go_HeroInfo0").gameObject);
        inheritAccepter = new InheritCandidate();
        inheritAccepter.BindController(transform.Find("Go_HeroInherit/Go_HeroInfo/Go_HeroInfo1").gameObject);

        btnPreview = this.GetChildControl<Button>("Go_HeroInherit/Go_HeroInfo/Btn_Preview");
        btnInHerit = this.GetChildControl<Button>("Go_HeroInherit/Btn_Inherit");
        imgInHerit = this.GetChildControl<ImageEffect>("Go_HeroInherit/Btn_Inherit/Img_Btn");

        txtDiamondTitle = this.GetChildControl<Text>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost0/Txt_Content");
        txtGoldTitle = this.GetChildControl<Text>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost1/Txt_Content");
        togDiamond = this.GetChildControl<Toggle>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost0/Tog_Diamond");
        togGold = this.GetChildControl<Toggle>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost1/Tog_Gold");
        txtDiamondCost = this.GetChildControl<Text>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost0/Go_Cost/Txt_Num");
        txtGoldCost = this.GetChildControl<Text>("Go_HeroInherit/Go_InheritInfo/Go_InheritCost/Go_InheritCost1/Go_Cost/Txt_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        return;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The as-cast gives null when windowBiz is not a HeroInheritBiz. Every later use of biz
        // expects a real instance.
        biz = windowBiz as HeroInheritBiz;

        // Each currency change recolors the matching cost text against the current cost. The
        // handles go into subscribe so the base window can release them.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(
                    x =>
                    {
                        OnDiamondChange(x);
                    }
            ));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(
            x =>
            {
                OnGoldChange(x);
            }
        ));

        // Called here, after biz is assigned, because it sets the toggles and draws costs and
        // slots from biz.
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        #region button listeners
        btnInHerit.onClick.AddListener(BtnHeroInherit_OnClick);
        btnPreview.onClick.AddListener(BtnHeroInheritPreview_OnClick);

        togDiamond.onValueChanged.AddListener(SelectDiamondInhert);
        togGold.onValueChanged.AddListener(SelectGoldInhert);
        #endregion

        // The slot helpers get biz only now, so the add buttons work only after the window has
        // opened.
        inheritSender.Init(biz, HeroInheritBiz.CandidateType.Sender);
        inheritAccepter.Init(biz, HeroInheritBiz.CandidateType.Accepter);
        // Both selection events share one handler, since choosing either hero changes costs, slots
        // and whether inheriting is possible.
        biz.SenderSelectEvent += OnHeroSelected;
        biz.AccepterSelectEvent += OnHeroSelected;
    }
    protected override void OnPreClose()
    {
        #region remove listeners
        btnInHerit.onClick.RemoveAllListeners();
        btnPreview.onClick.RemoveAllListeners();
        togDiamond.onValueChanged.RemoveAllListeners();
        togGold.onValueChanged.RemoveAllListeners();
        #endregion

        inheritSender.Dispose();
        inheritAccepter.Dispose();
        biz.SenderSelectEvent -= OnHeroSelected;
        biz.AccepterSelectEvent -= OnHeroSelected;
        // The preview window reads this window's biz, so it is closed along with this one.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritPreviewWin", true);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        Singleton<SFXPlay>.Instance.Stop(goSender);
        Singleton<SFXPlay>.Instance.Stop(gameObject);
        Singleton<SFXPlay>.Instance.Stop(goAccepter);
        // The name form matches the string-based StartCoroutine call, so a success sequence still
        // waiting when the window closes is stopped.
        StopCoroutine("Co_HeroInheritSuccess");
        base.OnAfterClose();
    }

    /// <summary>
    /// Acts only on the toggle being turned on. It sets the payment type, then rechecks
    /// inheritability, because the outcome can depend on the type.
    /// </summary>
    void SelectDiamondInhert(bool _value)
    {
        if (_value)
        {
            biz.inhertType = HeroInheritBiz.InhertType.Diamond;

            int _cannotSelectHeroId;
            // The inherit button image is grayed whenever the check fails. The failing id is
            // ignored here.
            imgInHerit.SetGray(biz.CheckInheritable(out _cannotSelectHeroId) ? false : true);
        }
    }

    void SelectGoldInhert(bool _value)
    {
        if (_value)
        {
            biz.inhertType = HeroInheritBiz.InhertType.Gold;

            int _cannotSelectHeroId;
            imgInHerit.SetGray(biz.CheckInheritable(out _cannotSelectHeroId) ? false : true);
        }
    }

    void BtnHeroInheritPreview_OnClick()
    {
        // The preview button toggles the preview window: a second press closes it.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroInheritPreviewWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritPreviewWin", true);
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroInheritPreviewWin", biz);
        }
    }

    void BtnHeroInherit_OnClick()
    {
        int _errorId;

        // The error id is set only when the check fails, and ProcessInheritError then maps it to a
        // tip or a shortcut.
        if (biz.CheckInheritable(out _errorId))
        {
            // The confirmation text depends on the sender's state. A state not listed in the
            // switch leaves the text empty.
            HeroInheritBiz.HeroState _state = biz.QueryHeroState(biz.heroFrom);
            string _confirmText = string.Empty;
            switch (_state)
            {
                case HeroInheritBiz.HeroState.None:
                    _confirmText = GameMessage.GetLang("Inherit_01");
                    break;
                case HeroInheritBiz.HeroState.AreaDefense:
                    _confirmText = GameMessage.GetLang("Inherit_02");
                    break;
                case HeroInheritBiz.HeroState.UGCCastleStation:
                    _confirmText = GameMessage.GetLang("Inherit_03");
                    break;
                case HeroInheritBiz.HeroState.UGCResIslandStation:
                    _confirmText = GameMessage.GetLang("Inherit_04");
                    break;
                case HeroInheritBiz.HeroState.AreaDefenseAndUGCCastleStation:
                    _confirmText = GameMessage.GetLang("Inherit_05");
                    break;
                case HeroInheritBiz.HeroState.AreaDefenseAndUGCResIslandStation:
                    _confirmText = GameMessage.GetLang("Inherit_06");
                    break;
            }

            GameMessage.ConfirmCancelBox(_confirmText, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () => { return; },
                () =>
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroInheritPreviewWin", true);
                    biz.RequestHeroInherit(HeroInheritCallBack);
                }, string.Empty, false);
        }
        else
        {
            ProcessInheritError(_errorId);
        }
    }

    void HeroInheritCallBack(bool _ok, HeroInheritBiz.HeroInheritResult _result)
    {
        // A failed request does nothing here, so the window stays as it was.
        if (_ok)
        {
            StartCoroutine("Co_HeroInheritSuccess", _result);
        }
    }

    void InitWindowInfo()
    {
        // The window always opens with diamond payment chosen.
        togDiamond.isOn = true;
        togGold.isOn = false;
        // The rate is multiplied by 100 and cast to int, which truncates: a rate of 0.75 shows as
        // "75%".
        txtDiamondTitle.text = GameMessage.GetLang("HeroInheritRate", StringUtil.StringBuild((int)(Singleton<GeneralDefine>.Instance.diamondInheritRate * 100), "%"));
        txtGoldTitle.text = GameMessage.GetLang("HeroInheritRate", StringUtil.StringBuild((int)(Singleton<GeneralDefine>.Instance.goldInheritRate * 100), "%"));

        RefreshWindowInfo();
    }

    void RefreshWindowInfo()
    {
        DrawCost();
        DrawSenderAndAccepter();
        int _errorHeroId;
        imgInHerit.SetGray(biz.CheckInheritable(out _errorHeroId) ? false : true);
        // Preview is offered only when both a sender and an accepter are chosen.
        btnPreview.gameObject.SetActive(biz.heroFrom != 0 && biz.heroTo != 0);
    }

    void OnHeroSelected()
    {
        RefreshWindowInfo();
    }

    void DrawSenderAndAccepter()
    {
        // An unselected side gets a default struct whose id is 0, which DrawHeroInfo draws as an
        // empty slot.
        inheritSender.DrawHeroInfo(biz.heroFrom == 0 ? new HeroModule.BoHeroInfoStruct() : HeroModule.BizHero.GetBoHeroData(biz.heroFrom));
        inheritAccepter.DrawHeroInfo(biz.heroTo == 0 ? new HeroModule.BoHeroInfoStruct() : HeroModule.BizHero.GetBoHeroData(biz.heroTo));
    }

    void DrawCost()
    {
        int _diamondCost = biz.GetDiamondCost();
        int _goldCost = biz.GetGoldCost();
        // With both heroes chosen, the costs are colored against the player's current currency.
        // Otherwise they stay white, even when a nonzero cost is shown.
        if (biz.heroFrom != 0 && biz.heroTo != 0)
        {
            txtDiamondCost.text = _diamondCost.ToString();
            txtGoldCost.text = _goldCost.ToString();

            OnGoldChange(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
            OnDiamondChange(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));
        }
        else
        {
            txtDiamondCost.text = _diamondCost.ToString();
            txtDiamondCost.color = Constant.CatColorWhite;
            txtGoldCost.text = _goldCost.ToString();
            txtGoldCost.color = Constant.CatColorWhite;
        }
    }

    /// <summary>
    /// Maps the check's error id. 1 and 2 show the empty-selection tip. 3 and 6 go to the diamond
    /// or gold shortage flow. 4 opens the acquiring window for the accepter's shard item. 5 shows a
    /// refusal tip. Any other id does nothing.
    /// </summary>
    void ProcessInheritError(int _errorId)
    {
        int _itemId;
        switch (_errorId)
        {
            case 1:
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("InheritNullTips"), 200, 1);
                break;
            case 3:
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                break;
            case 4:
                // ItemAcquiringWayWin reads its item from a static field, so the field must be set
                // before the window opens.
                _itemId = RefCardShard.GetItemIdFromHeroId(biz.heroTo);
                ItemAcquiringWayWin.ItemId = _itemId;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
                break;
            case 5:
                GameMessage.TipsMessage(GameMessage.GetLang("InheritRefuseTips"), 200, 1);
                break;
            case 6:
                Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Gold);
                break;
        }
    }

    void OnDiamondChange(int _count)
    {
        // Red marks an amount below the cost: 50 diamonds against a cost of 100 shows red, and
        // exactly 100 shows white.
        txtDiamondCost.color = _count < biz.GetDiamondCost() ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    void OnGoldChange(int _count)
    {
        txtGoldCost.color = _count < biz.GetGoldCost() ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary>
    /// Plays the effect on the sender slot, then waits three seconds before showing the result. The
    /// result window gets the accepter, the refund list and the payment type.
    /// </summary>
    IEnumerator Co_HeroInheritSuccess(HeroInheritBiz.HeroInheritResult _result)
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(goSender, "E_UI_HeroInherit_1", 1, true, winInfo.windowType);

        yield return new WaitForSeconds(3f);

        HeroInheritSuccessBiz _inheritSuccessBiz = new HeroInheritSuccessBiz(biz.refHeroInheritData, _result.to, _result.refundList, biz.inhertType);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroInheritSuccessWin", _inheritSuccessBiz);

        // Redraws after the result window opens, so the slots and costs reflect the biz state
        // after the inherit.
        RefreshWindowInfo();
    }
}
