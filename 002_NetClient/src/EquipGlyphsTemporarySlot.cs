/*
 * Shows one glyph held in temporary storage, always at level 1, with its bonus and its sellShard
 * value, and lets the player take it out through ItemManager.TakeOut unless a random glyph is
 * pending on the shown equipment.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipGlyphsTemporarySlot : MonoBehaviour
{
    private Image Img_Glyphs;
    private GameObject Go_Attribute;
    private Text Txt_Level;
    private Text Txt_Name;
    private Text Txt_Effect;
    private Image Img_Null;
    private Text Txt_Num;
    private Button Btn_Take;
    // 按钮位置
    private int SlotID;
    private void Awake()
    {
        Go_Attribute = transform.Find("Go_Attribute").gameObject;
        Img_Glyphs = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Glyphs");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_GlyphsName/Txt_Level");
        Txt_Name = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_GlyphsName/Txt_Name");
        Txt_Effect = UGUITool.GetChildControl<Text>(Go_Attribute, "Txt_Effect");
        Txt_Num = UGUITool.GetChildControl<Text>(Go_Attribute, "Go_Recyclable/Txt_Num");
        Img_Null = UGUITool.GetChildControl<Image>(gameObject, "Go_Icon/Img_Null");
        Btn_Take = UGUITool.GetChildControl<Button>(gameObject, "Go_Button/Btn_Take");
        // Registered once in Awake; the handler reads SlotID, which InitInfo sets.
        Btn_Take.onClick.AddListener(OnBtnTake);
    }
    public void InitInfo(EquipSlotGlyphs _data)
    {
        if (_data == null)
        {
            // Null data leaves the slot as last drawn.
            return;
        }

        SlotID = _data.SlotID;
        Go_Attribute.SetActive(_data.SlotItemID != 0);
        Img_Glyphs.gameObject.SetActive(_data.SlotItemID != 0);
        Btn_Take.gameObject.SetActive(_data.SlotItemID != 0);
        if (_data.SlotItemID != 0)
        {
            // The upgrade row is always the level 1 row (key quality*100+1), whatever level the
            // glyph had.
            RefGlyphs info = RefGlyphs.GetRefData(_data.SlotItemID);
            // 当前等级
            RefGlyphsUp refinfo = RefGlyphsUp.GetRefData(info.quality * 100 + 1);
            // 图标
            RefIcon.SetSprite(Img_Glyphs, info.icon);
            // 框子
            RefIcon.SetSprite(Img_Null, string.Format("Icon_Glyphs_{0}", info.quality));
            //显示名称
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), 1);
            Txt_Level.color = Constant.QualityColor[info.quality];

            Txt_Name.text = GameMessage.GetLang(info.GlyphsNameKey);
            Txt_Name.color = Constant.QualityColor[info.quality];
            //加成值
            Txt_Effect.text = info.ifPer == (int)IfPer.Val ? string.Format("{0} + {1} ", GameMessage.GetLang(info.name), (int)(info.value * (1 + refinfo.growth))) : string.Format("{0} + {1} %", GameMessage.GetLang(info.name), info.value * (1 + refinfo.growth) * 100);
            Txt_Num.text = refinfo.sellShard.ToString();
        }
        else
        {
            RefIcon.SetSprite(Img_Null, string.Format("Icon_Glyphs_{0}", 1));
        }
    }

    private void OnBtnTake()
    {
        //是否有随机
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.GlyphsRandom.Value != 0)
        {
            // A pending random glyph blocks taking out; a tip is shown instead.
            GameMessage.TipsMessage(GameMessage.GetLang("GlyphsRandomSlotTip"), 200);
            return;
        }
        Singleton<ItemManager>.Instance.TakeOut(SlotID);
    }
}
