/*
 * Fills one reward slot with an item's icon, localized name, count, quality frame and quality
 * background, using children looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DrawItem : MonoBehaviour
{
    private Text txtItemNum;
    private Text txtName;
    private Image imgItem;
    private Image imgFrame;
    private Image imgBg;

    void Awake()
    {
        txtItemNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_ItemNum");
        imgItem = UGUITool.GetChildControl<Image>(gameObject, "Img_Item");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
    }

    public void Init(ItemStack _item)
    {
        // A null stack leaves the slot exactly as it was, including whatever a previous Init
        // showed.
        if (_item == null)
            return;

        RefIcon.SetSprite(imgItem, _item.Item.UniformRefdata.Icon);
        imgItem.gameObject.SetActive(true);
        txtName.text = GameMessage.GetLang(_item.Item.UniformRefdata.Name);
        txtName.gameObject.SetActive(true);

        // Frame sprite names are built from quality: quality 3 gives equipQualityFrame_3 or
        // shardQualityFrame_3. Any other frame type keeps the previous frame sprite but still
        // activates the frame.
        switch ((ItemFrameType)_item.Item.UniformRefdata.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgFrame, $"equipQualityFrame_{_item.Item.UniformRefdata.Quality}");
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgFrame, $"shardQualityFrame_{_item.Item.UniformRefdata.Quality}");
                break;
        }
        imgFrame.gameObject.SetActive(true);

        txtItemNum.text = $"{_item.Count}";
        txtItemNum.gameObject.SetActive(true);

        // The background always uses the equip quality set, shards included.
        RefIcon.SetSprite(imgBg, $"equipQualityBG_{_item.Item.UniformRefdata.Quality}");
        imgBg.gameObject.SetActive(true);
    }
}
