/*
 * A clickable slot in a combine panel that draws whatever ItemStack sits in Euqip. An empty slot
 * shows the add sign with the tier-1 frame and background. A filled slot shows the item's icon,
 * quality frame, background and its count when that count is above one. Awake finds the child
 * controls and subscribes to Euqip, so every assignment to Euqip redraws the slot. InitInfo must
 * hand over a CombineBiz before the first click, because OnClick calls into Biz. Clicking a filled
 * slot empties it, and a slot that is not the combine result first reports the deselection to the
 * window and to Biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Go_CombineItem : MonoBehaviour
{
    /// <summary>
    /// 主背景
    /// </summary>
    private Image imgBg;
    /// <summary>
    /// 物品Icon
    /// </summary>
    private Image imgIcon;
    /// <summary>
    /// 品质框
    /// </summary>
    private Image imgFrame;
    /// <summary>
    /// 增加符号
    /// </summary>
    private GameObject goAddSign;
    //碎片数量
    private Text txtShardNum;
    //按钮
    private Button btnClick;

    private CombineBiz Biz;

    /// <summary>
    /// 是否合成结果
    /// </summary>
    public bool IsCombineResult;

    //当前物品
    public ReactiveProperty<ItemStack> Euqip = new ReactiveProperty<ItemStack>();

    /// <summary>
    /// Subscriptions made in Awake; OnDestroy disposes them together so Euqip changes stop reaching
    /// a destroyed slot.
    /// </summary>
    List<IDisposable> subscribe = new List<IDisposable>();

    void Awake()
    {
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        goAddSign = transform.Find("Btn_Add").gameObject;
        txtShardNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_ShardNum"); ;
        btnClick = GetComponent<Button>();

        // A UniRx ReactiveProperty pushes its current value on Subscribe, so the slot is drawn as
        // empty straight away while Euqip is still null.
        subscribe.Add(Euqip.Subscribe(x => RefreshEquip(x)));
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }


    /// <summary>
    /// 初始化物品的点击响应
    /// </summary>
    /// <param name="_biz"></param>
    public void InitInfo(CombineBiz _biz)
    {
        Biz = _biz;
        // Clearing first means repeated InitInfo calls leave exactly one OnClick handler instead
        // of stacking duplicates.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// 刷新品质框
    /// </summary>
    public void SetQualityFrame(int _quality)
    {
        RefIcon.SetSprite(imgFrame, "equipQualityFrame_" + _quality);
    }

    private void RefreshEquip(ItemStack _equip)
    {
        imgIcon.gameObject.SetActive(!(_equip == null));
        goAddSign.gameObject.SetActive(_equip == null);
        if (_equip == null)
        {
            RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_1"));
            RefIcon.SetSprite(imgBg, string.Format("equipQualityBG_1"));
            txtShardNum.gameObject.SetActive(false);
        }
        else
        {
            RefIcon.SetSprite(imgIcon, _equip.Item.UniformRefdata.Icon);
            // FrameType 1 picks the shard frame set, and every other value uses the equip frames.
            // Quality 3, for example, gives "shardQualityFrame_3" or "equipQualityFrame_3".
            if(_equip.Item.UniformRefdata.FrameType == 1)
            {
                RefIcon.SetSprite(imgFrame, "shardQualityFrame_" + _equip.Item.UniformRefdata.Quality);
            }
            else
            {
                RefIcon.SetSprite(imgFrame, "equipQualityFrame_" + _equip.Item.UniformRefdata.Quality);
            }
            
            // A single item hides the number. The text is only rewritten when it will be visible,
            // so a hidden label may still hold an old count.
            txtShardNum.gameObject.SetActive(_equip.Count.Value > 1);
            if (_equip.Count.Value > 1)
            {
                txtShardNum.text = _equip.Count.Value.ToString();
            }
            RefIcon.SetSprite(imgBg, string.Format("equipQualityBG_{0}", _equip.Item.UniformRefdata.Quality));
        }
    }

    private void OnClick()
    {
        if (Euqip.Value != null)
        {
            if (!IsCombineResult)
            {
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, Euqip.Value, false);
                Biz.CancelSelect(Euqip.Value as HeroEquip);
                // Removing the last selected equip makes Biz refresh everything that depends on
                // the selection.
                if (Biz.CurEquipList.Count == 0)
                {
                    Biz.RefeshAllEvent();
                }
            }
            // Clearing Euqip runs RefreshEquip through the subscription and restores the empty
            // look; result slots reach this without notifying anyone.
            Euqip.Value = null;
        }
    }
}
