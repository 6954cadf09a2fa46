/*
 * Shows one item cell in a mail, with count, icon, quality frame and quality background all set
 * from the item's reference data in InitInfo. Pressing on the cell opens a press tip for the
 * stored item id and releasing closes it.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;


public class Go_MailItem : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

    private Text txtItemNum;
    private Image imgItem;
    private Image imgFrame;
    private Image imgItemBg;
    private int itemID;

    void Awake(){
        txtItemNum = UGUITool.GetChildControl<Text>(gameObject, "Img_NumBase/Txt_ItemNum");
        imgItem = UGUITool.GetChildControl<Image>(gameObject, "Img_Item");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        imgItemBg = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemBg");
    }  

    public void InitInfo(int _itemid,int _num){

        itemID = _itemid;
        txtItemNum.text = _num.ToString();

        // FrameType 1 uses the shard frame sprite and any other value the equipment frame; the
        // background is always the equipment one, and each sprite name ends with the item's
        // Quality.
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemid);
        RefIcon.SetSprite(imgItem, refUniformItem.Icon);
        if (refUniformItem.FrameType == 1)
        {
            RefIcon.SetSprite(imgFrame, "shardQualityFrame_" + refUniformItem.Quality);
        }
        else
        {//装备
            RefIcon.SetSprite(imgFrame, "equipQualityFrame_" + refUniformItem.Quality);
        }
        RefIcon.SetSprite(imgItemBg, "equipQualityBG_" + refUniformItem.Quality);
        
    }




    public void OnPointerDown(PointerEventData eventData)
    {
         // Uses the id from the latest InitInfo call; before any call it is 0.
         GameMessage.OpenPressTips(itemID);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameMessage.ClosePressTips();
    }
}
