/*
 * Shows the outcome of a hero soul box draw and lets the player draw again or turn the shown
 * results into a double award. Controls are looked up once in OnInitGUI. AddSubscribe then takes
 * the shared HeroSoulBoxBiz from windowBiz and fills the window, so biz is set before OnAfterOpen
 * attaches the button listeners and the biz event handlers. OnPreClose detaches those handlers,
 * stops the delay coroutine and disposes the result container. Back and a reconnect both replace
 * this window with HeroSoulBoxWin, passing the same biz.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeroSoulBoxResultWin : UIBaseWindow, IEscapeClickHandler
{
    private Button                     btnBack;
    private Button                     btnLuckDraw;
    private Button                     btnDouble;
    private ImageEffect                imageEffectDouble;
    private GameObject                 goDoubleCost;
    private Text                       txtSoulBoxStateTip;
    private Text                       txtDoubleCost;
    private Text                       txtLuckDrawCost;
    private HeroSoulBoxResultContainer resultContainer;
    private HeroSoulBoxBiz             biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack        = gameObject.GetChildControl<Button>("Go_HeroSoulBoxResult/Btn_Close");
        btnLuckDraw    = gameObject.GetChildControl<Button>("Go_HeroSoulBoxResult/Go_BtnList/Btn_LuckDraw");
        btnDouble      = gameObject.GetChildControl<Button>("Go_HeroSoulBoxResult/Go_BtnList/Btn_Double");
        // The effect is added to the double button's graphic so OnHeroSoulStateChange can gray it
        // out in every state except Results.
        imageEffectDouble = btnDouble.targetGraphic.AddMissingComponent<ImageEffect>();
        goDoubleCost       = transform.Find("Go_HeroSoulBoxResult/Go_Cost").gameObject;
        txtSoulBoxStateTip = gameObject.GetChildControl<Text>("Go_HeroSoulBoxResult/Txt_Tip");
        txtDoubleCost      = gameObject.GetChildControl<Text>("Go_HeroSoulBoxResult/Go_Cost/Txt_Num");
        txtLuckDrawCost    = gameObject.GetChildControl<Text>("Go_HeroSoulBoxResult/Go_BtnList/Btn_LuckDraw/Go_Cost/Txt_Num");
        resultContainer    = gameObject.GetChildControl<HeroSoulBoxResultContainer>("Go_HeroSoulBoxResult/Go_ChestGroup");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be set here, before InitWindowInfo and before OnAfterOpen subscribes to its
        // events.
        biz         = windowBiz as HeroSoulBoxBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnLuckDraw.onClick.AddListener(BtnLuckDraw_OnClick);
        btnDouble.onClick.AddListener(BtnDouble_OnClick);
        biz.reconnectedEvent += OnAfterReconnected;
        biz.doubleAwardEvent += OnDoubleAward;
        biz.stateChangeEvent += OnHeroSoulStateChange;
    }

    protected override void OnPreClose()
    {
        // The coroutine is stopped by name, which matches how it is started, so the double button
        // is not re-shown after the window closes.
        StopCoroutine("Co_ShowDoubleButtonDelay");
        resultContainer.Dispose();
        biz.reconnectedEvent -= OnAfterReconnected;
        biz.doubleAwardEvent -= OnDoubleAward;
        biz.stateChangeEvent -= OnHeroSoulStateChange;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnBack_OnClick()
    {
        // Back is ignored until the draw timer has passed. For example, with luckDrawTimer 12.5
        // and Time.time 10, nothing happens.
        if (biz.luckDrawTimer < Time.time)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

            string windowName = "HeroSoulBoxWin";
            Singleton<UIWindowController>.Instance.OpenWindow(windowName, biz);
        }
    }

    private void BtnLuckDraw_OnClick()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        int          msgIndex;
        // On failure, msgIndex chooses the feedback: 1 starts the diamond-shortage handling, 2
        // shows the cooldown tip, and any other value shows nothing.
        bool ok = biz.TestSoulLuckDraw(out msgIndex);
        if (ok)
        {
            // The old results and the double button are hidden before the request. On success,
            // SoulLuckDrawCallBack refills them through ShowLuckDrawResult.
            resultContainer.HideItems();
            btnDouble.gameObject.SetActive(false);
            biz.RequestSoulLuckDraw(SoulLuckDrawCallBack);
        }
        else
        {
            switch (msgIndex)
            {
                case 1:
                    Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
                    break;
                case 2:
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroSoulBoxLuckDrawCoolDown"), 200, 1);
                    break;
            }
        }
    }

    private void BtnDouble_OnClick()
    {
        // A click only enters double mode from the Results state. In other states the button is
        // grayed but still clickable, and the click does nothing.
        if (biz.state == HeroSoulBoxBiz.State.Results)
        {
            biz.EnterDoubleAwardMode();
            resultContainer.TransformToDouble();
        }
    }

    private void SoulLuckDrawCallBack(bool _ok)
    {
        if (_ok)
        {
            ShowLuckDrawResult();
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroSoulBoxLuckDrawFaliure"), 200, 1);
        }
    }

    private void InitWindowInfo()
    {
        resultContainer.Init(biz);
        ShowLuckDrawResult();
        RefreshLuckDrawCost();
        // The state handler is called directly with the current state so the tip, cost panel and
        // gray effect are correct before any stateChangeEvent arrives.
        OnHeroSoulStateChange(biz.state);
    }

    private void ShowLuckDrawResult()
    {
        resultContainer.PerformResults(biz.QueryHeroSoulResults());

        // Stopping before starting restarts the wait, so repeated draws never leave two delays
        // running.
        StopCoroutine("Co_ShowDoubleButtonDelay");
        StartCoroutine("Co_ShowDoubleButtonDelay");
    }

    private void OnDoubleAward(int _index)
    {
        RefreshDoubleDiamond();
        RefreshLuckDrawCost();
    }

    private void RefreshDoubleDiamond()
    {
        int cost = biz.CalculateDoubleAwardCost();
        txtDoubleCost.text  = cost.ToString();
        // The cost turns red only when diamonds are below it. For example, 80 held against a cost
        // of 100 is red, while exactly 100 is white.
        txtDoubleCost.color = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < cost ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    private void RefreshLuckDrawCost()
    {
        int trueCost = biz.truePrice;
        txtLuckDrawCost.text  = trueCost.ToString();
        txtLuckDrawCost.color = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < trueCost ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    private void OnHeroSoulStateChange(HeroSoulBoxBiz.State _state)
    {
        goDoubleCost.SetActive(_state == HeroSoulBoxBiz.State.DoubleDuring);
        imageEffectDouble.SetGray(_state != HeroSoulBoxBiz.State.Results);
        // DoubleDuring shows one tip, Results shows another, and every other state clears the
        // text.
        txtSoulBoxStateTip.text = _state == HeroSoulBoxBiz.State.DoubleDuring ? GameMessage.GetLang("$Win_HeroSoulBox4") : (_state == HeroSoulBoxBiz.State.Results ? GameMessage.GetLang("$Win_HeroSoulBox1") : string.Empty);
    }

    private void OnAfterReconnected()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

        string windowName = "HeroSoulBoxWin";
        Singleton<UIWindowController>.Instance.OpenWindow(windowName, biz);
    }

    IEnumerator Co_ShowDoubleButtonDelay()
    {
        btnDouble.gameObject.SetActive(false);

        // The wait length is read from heroSoulBoxCoolDown. It uses scaled time, so a time scale
        // of 0 pauses it.
        yield return new WaitForSeconds(Singleton<GeneralDefine>.Instance.heroSoulBoxCoolDown);

        btnDouble.gameObject.SetActive(true);
    }

    public bool OnEscapeClick()
    {
        // Escape is only consumed while the window is open and the draw timer has passed.
        // Otherwise false reports it as not handled.
        if (windowState == WindowState.Opened && biz.luckDrawTimer < Time.time)
        {
            BtnBack_OnClick();
            return true;
        }

        return false;
    }
}
