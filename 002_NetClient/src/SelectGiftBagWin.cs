/*
 * Gift-bag selection window built around SelectGiftBagBiz, with a recycling scroll list of
 * options, a quantity slider, minus and plus buttons and a Use button. AddSubscribe takes the biz
 * and builds the view. OnAfterOpen then adds UI listeners and subscribes to the biz's count,
 * selection and bag events, and OnPreClose removes that same set. Slider and buttons all pass
 * their value to biz.SetSelectedNum. The biz's count event writes biz.selectedNum back to the text
 * and slider, so the biz holds the quantity and the view only reflects it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGiftBagWin : UIBaseWindow
{
    #region 界面组件变量

    private SimpleInfiniteScrollRect scrollrect;
    /// <summary>
    /// Pooled item views, found once under Go_ItemList. The scroll rect rebinds them to new indices
    /// as they move.
    /// </summary>
    private SelectGiftBagItem[] optionalItemSet;

    private Text txtSelectedNum;
    private Slider sldSelectedNum;
    private Button btnReduce;
    private Button btnAdd;
    private Button btnUse;
    private ImageEffect imageEffectUse;

    #endregion

    private SelectGiftBagBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        scrollrect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_BackPackGiftUse/Go_ScrollRect");
        optionalItemSet = scrollrect.transform.Find("Go_ItemList").GetComponentsInChildren<SelectGiftBagItem>();

        txtSelectedNum = this.GetChildControl<Text>("Go_BackPackGiftUse/Go_Num/Go_Num/Txt_Num");
        sldSelectedNum = this.GetChildControl<Slider>("Go_BackPackGiftUse/Go_Num/Go_Operate/Pgb_Num");
        btnReduce = this.GetChildControl<Button>("Go_BackPackGiftUse/Go_Num/Go_Operate/Btn_Minus");
        btnAdd = this.GetChildControl<Button>("Go_BackPackGiftUse/Go_Num/Go_Operate/Btn_Add");
        btnUse = this.GetChildControl<Button>("Go_BackPackGiftUse/Btn_Use");
        imageEffectUse = this.GetChildControl<ImageEffect>("Go_BackPackGiftUse/Btn_Use/Img_Btn");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as SelectGiftBagBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnReduce.onClick.AddListener(BtnReduce_OnClick);
        btnAdd.onClick.AddListener(BtnAdd_OnClick);
        btnUse.onClick.AddListener(BtnUse_OnClick);
        sldSelectedNum.onValueChanged.AddListener(SldSelectedNum_OnValueChange);

        biz.giftBagUseNumChangeEvent += OnSelectedNumChange;
        biz.itemSelectedEvent += OnSelectedItemIndexChange;
        biz.bagChangeEvent += OnBagChange;
    }

    protected override void OnPreClose()
    {
        btnReduce.onClick.RemoveAllListeners();
        btnAdd.onClick.RemoveAllListeners();
        btnUse.onClick.RemoveAllListeners();
        sldSelectedNum.onValueChanged.RemoveAllListeners();

        biz.giftBagUseNumChangeEvent -= OnSelectedNumChange;
        biz.itemSelectedEvent -= OnSelectedItemIndexChange;
        biz.bagChangeEvent -= OnBagChange;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Button Event

    private void SldSelectedNum_OnValueChange(float _value)
    {
        // The slider gives a float. Rounding turns, for example, 2.6 into 3 before it goes to the
        // biz.
        biz.SetSelectedNum(Mathf.RoundToInt(_value));
    }

    private void BtnReduce_OnClick()
    {
        // Steps from the biz's stored count rather than the slider's value, so both buttons and
        // the slider share one source.
        biz.SetSelectedNum(biz.selectedNum - 1);
    }

    private void BtnAdd_OnClick()
    {
        biz.SetSelectedNum(biz.selectedNum + 1);
    }

    private void BtnUse_OnClick()
    {
        // Checked first: when ItemManager reports the stack limit exceeded, a tip is shown and no
        // request is made.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        int reason = 0;
        // The request's outcome comes back through UseGiftBagCallBack. A false return here sets
        // reason instead.
        if (!biz.TryRequestUseGiftBag(UseGiftBagCallBack, out reason))
        {
            switch (reason)
            {
                case 1:
                    GameMessage.GetLang(string.Empty);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion

    #region Call Back

    private void UseGiftBagCallBack(bool _ok)
    {
        if (_ok)
        {
            CatDebugger.Log("使用礼包成功！");
            // After a successful use, the slider's top is re-read from biz.ownNum.
            sldSelectedNum.maxValue = biz.ownNum;
        }
    }

    /// <summary>
    /// Both scroll callbacks do the same thing: bind the recycled row to the data index it now
    /// shows.
    /// </summary>
    private void OnMoveNextCallBack(int _index, RectTransform _rectTransform)
    {
        SelectGiftBagItem item = _rectTransform.GetComponent<SelectGiftBagItem>();
        item.Init(_index, biz);
    }

    private void OnMoveLastCallBack(int _index, RectTransform _rectTransform)
    {
        SelectGiftBagItem item = _rectTransform.GetComponent<SelectGiftBagItem>();
        item.Init(_index, biz);
    }

    /// <summary>
    /// A bag change rebuilds the whole view, including the list and the slider range.
    /// </summary>
    private void OnBagChange()
    {
        InitWindowInfo();
    }

    private void OnSelectedNumChange()
    {
        txtSelectedNum.text = biz.selectedNum.ToString();
        sldSelectedNum.value = biz.selectedNum;
    }

    private void OnSelectedItemIndexChange()
    {
        // The Use button is grey while selectedItemIndex is -1.
        imageEffectUse.SetGray(biz.selectedItemIndex == -1);
    }

    #endregion

    #region Def Function

    /// <summary>
    /// Items are bound first, then the button's grey state, then the slider range; the count
    /// display refreshes last so its value is set after minValue 0 and maxValue ownNum. The slider
    /// is interactable only when ownNum is above 1, so ownNum 1 leaves it fixed.
    /// </summary>
    private void InitWindowInfo()
    {
        InitOptionalItem();
        OnSelectedItemIndexChange();
        sldSelectedNum.wholeNumbers = true;
        sldSelectedNum.minValue = 0;
        sldSelectedNum.maxValue = biz.ownNum;
        sldSelectedNum.interactable = biz.ownNum > 1;
        OnSelectedNumChange();
    }

    private void InitOptionalItem()
    {
        scrollrect.Init(biz.optionCount, OnMoveNextCallBack, OnMoveLastCallBack);
        // Views beyond biz.optionCount are hidden. With 5 views and 3 options, indexes 0 to 2 are
        // shown and bound, and 3 to 4 are hidden.
        for (int i = 0; i < optionalItemSet.Length; i++)
        {
            if (i < biz.optionCount)
            {
                optionalItemSet[i].gameObject.SetActive(true);
                optionalItemSet[i].Init(i, biz);
            }
            else
            {
                optionalItemSet[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
