/*
 * Lets the player choose how many times to perform an exchange described by an ItemRedeemBiz, and
 * submit it. It shows the reward item's icon, frame, name, owned count and description. Plus and
 * minus buttons and a slider keep the chosen count between a minimum and biz.maxCount. The
 * isChange flag stops slider updates made by the buttons from being recomputed by the slider
 * callback. Redeem passes the exchange id and count to a Lua controller and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemRedeemWin : UIBaseWindow,IEscapeClickHandler
{
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;

    private Text Txt_Name;
    private Text Txt_CountConent;
    private Text Txt_Content;

    private Slider Pgb_Num;
    private Text Txt_Num;
    private Button Btn_Add;
    private Button Btn_Minus;
    private Button Btn_Redeem;

    private RefUniformItem refData;
    /// <summary>
    /// The chosen count; it starts at MinCanBuy and is kept between MinCanBuy and biz.maxCount.
    /// </summary>
    private int curBuyNum;
    /// <summary>
    /// Set in RefreshUI: 1 when at least one exchange is affordable, 0 otherwise.
    /// </summary>
    private int MinCanBuy;

    ItemRedeemBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Img_Bg = GetChildControl<Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Bg");
        Img_Icon = GetChildControl<Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Icon");
        Img_Frame = GetChildControl<Image>(gameObject, "Go_Content/Go_ItemInfo/Go_Icon/Img_Frame");

        Txt_Name = GetChildControl<Text>(gameObject, "Go_Content/Go_ItemInfo/Go_Name/Txt_Name");
        Txt_CountConent = GetChildControl<Text>(gameObject, "Go_Content/Go_ItemInfo/Go_Num/Txt_CountConent");
        Txt_Content = GetChildControl<Text>(gameObject, "Go_Content/Go_ItemDescription/Txt_Content");

        Pgb_Num = GetChildControl<Slider>(gameObject, "Go_Content/Go_Num/Go_Num/Pgb_Num");
        Txt_Num = GetChildControl<Text>(gameObject, "Go_Content/Go_Num/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        Btn_Add = GetChildControl<Button>(gameObject, "Go_Content/Go_Num/Go_Num/Btn_Add");
        Btn_Minus = GetChildControl<Button>(gameObject, "Go_Content/Go_Num/Go_Num/Btn_Minus");

        Btn_Redeem = GetChildControl<Button>(gameObject, "Go_Content/Btn_Redeem");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        Btn_Minus.onClick.AddListener(Btn_Minus_OnClick);
        Btn_Redeem.onClick.AddListener(Btn_Redeem_OnClick);
        Pgb_Num.onValueChanged.AddListener(Pgb_Num_OnValueChange);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Add.onClick.RemoveAllListeners();
        Btn_Minus.onClick.RemoveAllListeners();
        Btn_Redeem.onClick.RemoveAllListeners();
        Pgb_Num.onValueChanged.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as ItemRedeemBiz;
        RefreshUI ();
    }

    public bool OnEscapeClick()
    {
        // Acts only while the window is fully opened; the return value reports whether it closed
        // the window.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(nameof(ItemRedeemWin));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cleared while the buttons set the slider, so Pgb_Num_OnValueChange does not turn the
    /// fraction back into a count. That conversion truncates and could drop a value landing just
    /// below a whole number.
    /// </summary>
    bool isChange = true;
    void Btn_Add_OnClick()
    {
        if (curBuyNum + 1 <= biz.maxCount)
        {       
            curBuyNum++;
            isChange = false;
            // The slider position is the count as a fraction of maxCount; 4 of 10 gives 0.4.
            Pgb_Num.value =curBuyNum/(float)biz.maxCount;
            isChange = true;
            Txt_Num.text = curBuyNum.ToString();
        }
    }

    void Btn_Minus_OnClick()
    {       
        // The count cannot go below MinCanBuy, so it never reaches 0 while an exchange is
        // affordable.
        if (curBuyNum - 1 >= MinCanBuy)
        {      
            curBuyNum--;
            isChange = false;
            Pgb_Num.value =curBuyNum/(float)biz.maxCount;
            isChange = true;
            Txt_Num.text = curBuyNum.ToString();
        }
    }

    void Btn_Redeem_OnClick()
    {
        // Zero happens when nothing is affordable, and then no request is sent.
        if (curBuyNum == 0)
        {
            return;
        }
        LuaFramework.Util.CallMethod("ActivityFestivalFeastController", "SendExChangeReward", biz.ExChangeId, curBuyNum);
        Singleton<UIWindowController>.Instance.CloseWindow(nameof(ItemRedeemWin));
    }



    void Pgb_Num_OnValueChange (float _value)
    {
        if (!isChange)
        {
            return;
        }
        // Maps the fraction to a count and truncates: with maxCount 10, a value of 0.35 gives 3.
        curBuyNum =(int)Mathf.Lerp(0, biz.maxCount, _value);
        // The slider's low end would give 0, so the count is clamped to 1 and the handle moves to
        // 1/maxCount. Setting the value re-enters this handler at that position.
        if (curBuyNum < 1)
        {
            curBuyNum = 1;
            Pgb_Num.value = 1f / biz.maxCount;
            Txt_Num.text = curBuyNum.ToString();
            return;
        }

        Txt_Num.text = curBuyNum.ToString();

    }

    private void RefreshUI ()
    {      
        refData = RefUniformItem.GetRefdata (biz.ItemID);
        // For an unknown item, the count and the rest of the display are left unset.
        if (refData == null)
        {
            return;
        }

        // With nothing affordable, the slider is disabled and the shown count is 0.
        if (biz.maxCount != 0)
        {
            MinCanBuy = 1;
            Pgb_Num.value = 1f / biz.maxCount;
            Pgb_Num.interactable = true;
        }
        else
        {
            MinCanBuy = 0;
            Pgb_Num.value = 0;
            Pgb_Num.interactable = false;
        }

        curBuyNum = MinCanBuy;
        Txt_Num.text = curBuyNum.ToString();


        RefIcon.SetSprite (Img_Bg, "equipQualityBG_" + refData.Quality);
        RefIcon.SetSprite (Img_Icon, refData.Icon);
        // The frame sprite depends on the frame type; any other type keeps whatever frame sprite
        // was already there.
        switch ((ItemFrameType)refData.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite (Img_Frame, string.Format ("equipQualityFrame_{0}", refData.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite (Img_Frame, string.Format ("shardQualityFrame_{0}", refData.Quality));
                break;               
            default:
                break;
        }

        Txt_Name.text = GameMessage.GetLang (refData.Name);
        // Shows how many of the reward item the player owns right now.
        Txt_CountConent.text = Singleton<ItemManager>.Instance.GetItemNum(biz.ItemID).ToString();
        Txt_Content.text = GameMessage.GetLang (refData.Description);
    }
}
