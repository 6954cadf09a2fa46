using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One protection option of the rob protection window: the protection item, how many hours it
/// protects, how many the player holds and its diamond price. Using it asks the server for the
/// protection (a held item is used up, otherwise the price is paid); the held count is read again
/// when the server confirms.
/// </summary>
public class RobAvoidWarItem : MonoBehaviour
{
    private Image imgIcon;
    private Image imgQuality;
    private Text txtName;
    private Text txtHour;
    private Text txtNum;
    private Text txtPrice;
    private Button btnUse;

    private RobAvoidWarModel model;
    private RobBiz biz;

    void Awake()
    {
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        imgQuality = UGUITool.GetChildControl<Image>(gameObject, "Img_Quality");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtHour = UGUITool.GetChildControl<Text>(gameObject, "Txt_Hour");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        txtPrice = UGUITool.GetChildControl<Text>(gameObject, "Txt_Price");
        btnUse = UGUITool.GetChildControl<Button>(gameObject, "Btn_Use");
        btnUse.onClick.AddListener(OnBtnUseClick);
        WinMsg.RegisterMsg(WinMsgType.RobAvoidWarOk, OnAvoidWarOk);
    }

    void OnDestroy()
    {
        WinMsg.UnregisterMsg(WinMsgType.RobAvoidWarOk, OnAvoidWarOk);
        if (btnUse != null)
        {
            btnUse.onClick.RemoveAllListeners();
        }
    }

    public void Init(RobAvoidWarModel _model, RobBiz _biz)
    {
        model = _model;
        biz = _biz;
        Refresh();
    }

    private void Refresh()
    {
        RefUniformItem itemData = RefUniformItem.GetRefdata(model.GetItemId);
        RefIcon.SetSprite(imgIcon, itemData.Icon);
        RefIcon.SetSprite(imgQuality, "equipQualityFrame_" + model.GetQuality);
        txtName.text = model.GetName;
        txtHour.text = model.GetHour.ToString();
        txtNum.text = model.GetNum.ToString();
        txtPrice.text = model.GetPrice.ToString();
    }

    private void OnBtnUseClick()
    {
        if (model == null)
        {
            return;
        }
        // A held item is used up; without one the server takes the diamond price.
        if (model.GetNum <= 0 && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < model.GetPrice)
        {
            Singleton<ItemManager>.Instance.ProcessItemLack((int)ItemType.Diamond);
            return;
        }
        biz.GetAvoidWarReq(model.GetItemId, 1);
    }

    private void OnAvoidWarOk(params object[] _objs)
    {
        if (model == null)
        {
            return;
        }
        RefUniformItem itemData = RefUniformItem.GetRefdata(model.GetItemId);
        model.GetNum = Singleton<ItemManager>.Instance.GetItemNum(itemData.ItemID);
        Refresh();
    }
}
