/*
 * A material slot that shows the ItemStack in Euqip and remembers the stack it was drawn from
 * (BackupsEuqip), so quantities can flow back to it. Awake wires the button and subscribes to
 * Euqip. Each Euqip change runs RefreshItemInfo, which redraws the slot and re-subscribes to the
 * new stack's Count so the number label follows later count changes. SetBackupsEuqip must supply
 * both the CombineBiz and the source stack before a click, because the click handler uses both. A
 * click returns Biz.GetChooseNum units to the source, while Recycle returns the whole amount at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class Go_MaterialItem : MonoBehaviour
{
    //物品的图片背景
    private Image Img_Icon;
    //品质框
    private Image Img_Frame;
    //品质背景
    private Image Img_BG;
    //物品数量
    private Text Txt_Num;
    //增加界面
    private GameObject Go_Null;
    //物品按钮
    private Button BntItem;

    /// <summary>
    /// 物品的数量改变
    /// </summary>
    IDisposable countSubscribe;

    //原来物品
    private ItemStack BackupsEuqip;

    private CombineBiz Biz;

    [NonSerialized]
    public int index;

    [NonSerialized]
    public ReactiveProperty<ItemStack> Euqip = new ReactiveProperty<ItemStack>();

    List<IDisposable> subscribe = new List<IDisposable>();

    private void Awake()
    {
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");

        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");

        Img_BG = UGUITool.GetChildControl<Image>(gameObject, "Img_BG");

        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        Go_Null = transform.Find("Go_Null").gameObject;
        BntItem = transform.GetComponent<Button>();
        BntItem.onClick.AddListener(BntItemOnClick);
        subscribe.Add(Euqip.Subscribe(x => RefreshItemInfo(x)));

        
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        // Dispose the per-stack count subscription as well, since it lives outside the subscribe
        // list.
        if (countSubscribe != null)
        {
            countSubscribe.Dispose();
        }
        BntItem.onClick.RemoveAllListeners();
        BackupsEuqip = null;
    }

    /// <summary>
    /// 设置原来装备
    /// </summary>
    /// <param name="_item"></param>
    public void SetBackupsEuqip(ItemStack _item,CombineBiz _biz)
    {
        Biz = _biz;
        // Must be set after Euqip is assigned: setting Euqip runs RefreshItemInfo, which nulls
        // BackupsEuqip only when the slot becomes empty.
        BackupsEuqip = _item;
    }

    /// <summary>
    /// 物品恢复
    /// </summary>
    public void Recycle()
    {
        //如果合成系统的原材料不为空则原材料放回背包
        if (Euqip.Value != null && BackupsEuqip != null)
        {
            // Example: the source holds 5 and the slot holds 3, so the source goes to 8 and the
            // slot is cleared. Clearing Euqip also nulls BackupsEuqip through RefreshItemInfo.
            BackupsEuqip.Count.Value += Euqip.Value.Count.Value;
            Euqip.Value = null;
            BackupsEuqip = null;
        }
    }

    /// <summary>
    /// 刷新数量
    /// </summary>
    private void RefreshNum(int _num)
    {
        Txt_Num.text = _num.ToString();
    }

    /// <summary>
    /// 刷新物品信息
    /// </summary>
    private void RefreshItemInfo(ItemStack _item)
    {
        Img_Icon.gameObject.SetActive(!(_item == null));
        Txt_Num.gameObject.SetActive(!(_item == null));
        Img_Frame.gameObject.SetActive(!(_item == null));
        Img_BG.gameObject.SetActive(!(_item == null));
        Go_Null.SetActive(_item == null);

        // Drops the previous stack's count subscription so that stack's later changes no longer
        // write this label.
        if (countSubscribe != null)
        {
            countSubscribe.Dispose();
        }
        if (_item == null)
        {
            // An empty slot forgets its source, so Recycle does nothing until a new source is set.
            BackupsEuqip = null;
        }
        else
        {            
            RefIcon.SetSprite(Img_Icon, _item.Item.UniformRefdata.Icon);
            RefIcon.SetSprite(Img_Frame, "equipQualityFrame_" + _item.Item.UniformRefdata.Quality);
            Txt_Num.text = _item.Count.Value.ToString();
            RefIcon.SetSprite(Img_BG, string.Format("equipQualityBG_{0}", _item.Item.UniformRefdata.Quality));

            // Euqip.Value is the _item being drawn here. The Count subscription fires at once and
            // then on every later count change.
            countSubscribe = Euqip.Value.Count.Subscribe(x => RefreshNum(x));
        }
    }

    /// <summary>
    /// 物品点击响应
    /// </summary>
    private void BntItemOnClick()
    {
        if (Euqip.Value != null)
        {
            // Moves chooseNum units back. Example: the slot has 4 and chooseNum is 1, so the slot
            // goes to 3 and the source gains 1.
            int chooseNum = Biz.GetChooseNum(Euqip.Value);
            Euqip.Value.Count.Value -= chooseNum;
            BackupsEuqip.Count.Value += chooseNum;
            if(BackupsEuqip.Count.Value == 0)
            {
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange,BackupsEuqip,false);
            }
            // The slot is used up, so it leaves Biz's material selection. If no materials remain,
            // Biz refreshes its dependents, and clearing Euqip then redraws the slot empty.
            if (Euqip.Value.Count.Value == 0)
            {
                Biz.CancelMaterialsSelect(this);
                if (Biz.GetMaterialsCount() == 0)
                {
                    Biz.RefeshMaterialsAllEvent();
                }
                Euqip.Value = null;                
            }
        }
    }
}
