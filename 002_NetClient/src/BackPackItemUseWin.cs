/*
 * Shows an item with a count slider and uses the chosen number through an ItemUseBiz. The biz
 * holds the item id, owned count, selected count and the per-use limit. AddSubscribe takes the biz
 * from windowBiz and fills the display once; OnAfterOpen attaches the listeners and OnPreClose
 * removes them. The add and reduce buttons and the slider all change the count through
 * biz.ChangeSelectedItem and display biz.selectedNum. BtnUse_OnClick passes that count to
 * biz.ItemUse, whose callback refreshes the counts and closes the window once none are left.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackPackItemUseWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI引用
    private Image imgIconBg;
    private Image imgIcon;
    private Image imgIconFrame;
    private Text txtOwnNum;
    private Text txtName;
    private Text txtDescription;

    //使用数量
    private Text txtSelectedNum;
    private Button btnAdd;
    private Button btnReduce;
    private Button btnUse;

    //数量选择条
    private Slider sldSelectedNum;
    #endregion

    /// <summary>
    /// Set from windowBiz in AddSubscribe; every handler and InitWinInfo read it.
    /// </summary>
    private ItemUseBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        imgIconBg = gameObject.GetChildControl<Image>("Go_Content/Go_ItemInfo/Go_Icon/Img_Bg");
        imgIcon = gameObject.GetChildControl<Image>("Go_Content/Go_ItemInfo/Go_Icon/Img_Icon");
        imgIconFrame = gameObject.GetChildControl<Image>("Go_Content/Go_ItemInfo/Go_Icon/Img_Frame");
        txtOwnNum = gameObject.GetChildControl<Text>("Go_Content/Go_ItemInfo/Go_Num/Txt_CountConent");
        txtName = gameObject.GetChildControl<Text>("Go_Content/Go_ItemInfo/Go_Name/Txt_Name");
        txtDescription = gameObject.GetChildControl<Text>("Go_Content/Go_ItemDescription/Txt_Content");

        txtSelectedNum = gameObject.GetChildControl<Text>("Go_Content/Go_Num/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        btnAdd = gameObject.GetChildControl<Button>("Go_Content/Go_Num/Go_Num/Btn_Add");
        btnReduce = gameObject.GetChildControl<Button>("Go_Content/Go_Num/Go_Num/Btn_Minus");
        btnUse = gameObject.GetChildControl<Button>("Go_Content/Btn_Use");
        sldSelectedNum = gameObject.GetChildControl<Slider>("Go_Content/Go_Num/Go_Num/Pgb_Num");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitWinInfo runs right after the cast, so the display is filled from this biz.
        biz = windowBiz as ItemUseBiz;

        InitWinInfo(); 
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAdd.onClick.AddListener(BtnAdd_OnClick);
        btnReduce.onClick.AddListener(BtnReduce_OnClick);
        btnUse.onClick.AddListener(BtnUse_OnClick);
        sldSelectedNum.onValueChanged.AddListener(SldNum_OnValueChange);
    }

    protected override void OnPreClose()
    {
        btnAdd.onClick.RemoveAllListeners();
        btnReduce.onClick.RemoveAllListeners();
        btnUse.onClick.RemoveAllListeners();
        sldSelectedNum.onValueChanged.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemUseWin");
            return true;
        }
        return false;
    }


    private void SldNum_OnValueChange(float _value)
    {
        // The label shows biz.selectedNum, so it reflects what ChangeSelectedItem stored rather
        // than the raw slider value.
        biz.ChangeSelectedItem(Mathf.RoundToInt(_value));
        txtSelectedNum.text = biz.selectedNum.ToString();
    }

    private void BtnAdd_OnClick()
    {
        biz.ChangeSelectedItem(biz.selectedNum + 1);
        // The slider then moves to the biz count; when that changes the value,
        // SldNum_OnValueChange updates the label.
        sldSelectedNum.value = biz.selectedNum;
    }

    private void BtnReduce_OnClick()
    {
        biz.ChangeSelectedItem(biz.selectedNum - 1);
        sldSelectedNum.value = biz.selectedNum;
    }

    private void BtnUse_OnClick()
    {
        UGUITool.IgnoreRaycast(btnUse.gameObject, 1.0f);

        int itemId = biz.itemId;
        RefUniformItem itemRef = RefUniformItem.GetRefdata(itemId);

        // Gift bags are refused while ItemManager reports the stack count limit exceeded; the
        // full-backpack tip is shown and ItemUse is not called.
        if (itemRef.ItemType == ItemType.GiftBag && Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f);
            return;
        }

        int selectedNum = biz.selectedNum;
        int tipsType = 0;
        // When ItemUse returns false, tipsType picks the feedback. 1 and 2 are only logged, 4 and
        // 5 show the energy and vigor tips, and any other value shows nothing.
        if (!biz.ItemUse(itemId, selectedNum, ItemUseCallBack,out tipsType))
        {
            switch (tipsType)
            {
                case 1:
                    CatDebugger.Log("没有选择任何数量的物品!");
                    break;
                case 2:
                    CatDebugger.Log("物品数量超过最大值!");
                    break;
                case 4:
                    GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullUseTip"), 200f);
                    break;
                case 5:
                    GameMessage.TipsMessage(GameMessage.GetLang("VigorFullUseTip"), 200f);
                    break;
                default:
                    break;
            }
        }
    }

    private void ItemUseCallBack(bool _ok)
    {
        if (_ok)
        {
            txtOwnNum.text = biz.ownNum.ToString();
            // The slider maximum is the smaller of the owned count and MaxUseNumOnce. Example:
            // with 10 owned and a limit of 5, it stays 5 until fewer than 5 remain, and at 0 owned
            // the window closes.
            sldSelectedNum.maxValue = Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
            sldSelectedNum.value = biz.selectedNum;

            if (biz.ownNum <= 0)
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        }
    }

    private void InitWinInfo()
    {
        RefUniformItem itemRef = RefUniformItem.GetRefdata(biz.itemId);

        RefIcon.SetSprite(imgIconBg, "equipQualityBG_" + itemRef.Quality);
        RefIcon.SetSprite(imgIcon, itemRef.Icon);
        // Only the Normal and Shard frame types set a frame sprite; other values leave the frame
        // image as it was.
        switch (itemRef.FrameType)
        {
            case (int)ItemFrameType.Normal:
                RefIcon.SetSprite(imgIconFrame, "equipQualityFrame_" + itemRef.Quality);
                break;
            case (int)ItemFrameType.Shard:
                RefIcon.SetSprite(imgIconFrame, "shardQualityFrame_" + itemRef.Quality);
                break;
        }
        txtName.color = Constant.QualityColor[itemRef.Quality];
        txtName.text = GameMessage.GetLang(itemRef.Name);
        
        txtOwnNum.text = biz.ownNum.ToString();
        txtDescription.text = GameMessage.GetLang(itemRef.Description);

        // Whole-number mode makes the slider value equal the count directly, over 0 to min(owned,
        // MaxUseNumOnce).
        sldSelectedNum.wholeNumbers = true;
        sldSelectedNum.minValue = 0;
        sldSelectedNum.maxValue = Mathf.Min(biz.ownNum, biz.MaxUseNumOnce);
        sldSelectedNum.value = biz.selectedNum;

        txtSelectedNum.text = biz.selectedNum.ToString();

        // With one item or none the slider cannot be dragged, but the add and reduce buttons still
        // go through ChangeSelectedItem.
        sldSelectedNum.interactable = biz.ownNum > 1;
    }

}
