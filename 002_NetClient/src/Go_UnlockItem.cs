/*
 * Shows one unlock cost entry: the item's icon, quality background and frame, and an
 * owned/required count. InitInfo fills the view and stores the item ID and required amount. The
 * frame button's handler later compares these against the live inventory. InitInfo uses controls
 * cached in Awake, so it works only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_UnlockItem : MonoBehaviour
{
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Text Txt_Num;
    private Button Img_FrameBtn;

    private int CostID;
    private int CostNum;

    private void Awake()
    {
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        Img_FrameBtn = UGUITool.GetChildControl<Button>(gameObject, "Img_Frame");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");

        Img_FrameBtn.onClick.AddListener(OnPromptBtn);
    }

    private void OnPromptBtn()
    {
        // Only a shortfall opens a window. For example, a cost of 5 with 3 owned opens one, and 5
        // owned does nothing.
        if (CostNum > Singleton<ItemManager>.Instance.GetItemNum(CostID))
        {   
            // Item ID 2 opens ResourcePurchaseWin with a purchase biz built from the persisted
            // shop data. Every other ID closes the unlock window and opens ItemAcquiringWayWin
            // instead.
            if (CostID == 2)
            {
                IShopData data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz ItemPurchaseBiz = new ItemPurchaseBiz(data, 4004);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", ItemPurchaseBiz);
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsUnlockWin");

                // ItemId is a static field, and it is assigned before OpenWindow is called.
                ItemAcquiringWayWin.ItemId = CostID;
                Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
            }
        }
    }

    public void InitInfo(int _costID, int _costNum)
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_costID);

        //装备的品质
        RefIcon.SetSprite(Img_Icon, refUniformItem.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", refUniformItem.Quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", refUniformItem.Quality));

        // With 3 owned and a cost of 5, the text reads "3/5" in red. With 5 or more owned it turns
        // green.
        Txt_Num.color = _costNum <= Singleton<ItemManager>.Instance.GetItemNum(refUniformItem.ItemID) ? Constant.CatColorGreen : Constant.CatColorRed;
        Txt_Num.text = string.Format("{0}/{1}", Singleton<ItemManager>.Instance.GetItemNum(refUniformItem.ItemID), _costNum);

        // The ID stored is the item row's ItemID, not _costID. Both the click check and the count
        // use that ID.
        CostID = refUniformItem.ItemID;
        CostNum = _costNum;
    }
}
