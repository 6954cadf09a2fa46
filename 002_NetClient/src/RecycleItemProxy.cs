/*
 * One item cell, used both on the recycle screen and elsewhere. On the recycle screen IsInRecycle
 * is true and selection goes through RecycleBiz's static list; elsewhere a CombineBiz handles the
 * selection events. SetData stores the stack and pushes it into a ReactiveProperty. The
 * ReactiveProperty's subscriber redraws the background, icon, frame and level, and follows the
 * stack's count. The RecycleSelectChange message shows or hides the selection panel only when the
 * broadcast item is this cell's item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 废弃装备/材料选择界面的Item代理
/// </summary>
public class RecycleItemProxy : MonoBehaviour
{
    public bool IsInRecycle;

    private Image imgIconBg;
    private Image imgIcon;
    private Text txtCount;
    private Image imgQualityFrame;
    private GameObject selectGo;
    private Image imgCheckMark;
    private Text txtLvl;

    /// <summary>
    /// A UniRx ReactiveProperty notifies only when the value changes, so assigning the same stack
    /// again does not redraw the cell.
    /// </summary>
    private ReactiveProperty<ItemStack> mItemStack;

    private ItemStack item;
    private Button button;
    private CombineBiz Biz;
    /// <summary>
    /// Holds the count subscription for the current stack. It is disposed before subscribing to a
    /// new stack and again on destroy.
    /// </summary>
    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    void Awake()
    {
        mItemStack = new ReactiveProperty<ItemStack>();

        imgIconBg = GetComponent<Image>();
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        imgQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        selectGo = UGUITool.GetChildControl<Transform>(gameObject, "Go_Select").gameObject;
        imgCheckMark = UGUITool.GetChildControl<Image>(gameObject, "Go_Select/Img_CheckMark");
        txtLvl = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipLevel/Txt_Level");

        button = UGUITool.AddMissingComponent<CatButton>(gameObject);

        // AddTo ties this subscription's lifetime to the GameObject.
        mItemStack.Subscribe(x => { OnItemStackChange(x); }).AddTo(gameObject);

        // Registered once here and removed in OnDestroy.
        WinMsg.RegisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange);
    }

    public void SetData(ItemStack _item, CombineBiz _biz = null)
    {
        Biz = _biz;
        item = _item;
        mItemStack.Value = _item;

        if(IsInRecycle)
        {
            imgCheckMark.gameObject.SetActive(true);
            selectGo.SetActive(RecycleBiz.HasSelect(_item));
        }
        else if(_item is HeroEquip)
        {
            imgCheckMark.gameObject.SetActive(true);
            // Outside recycle mode an equip needs a non-null Biz, because it asks Biz for its
            // selection state.
            selectGo.SetActive(Biz.IsInSelect((HeroEquip)_item));
            txtLvl.text = GameMessage.GetLang("LvKey") + ((HeroEquip)_item).EnchantLvl.Value;
        }
        else
        {
            imgCheckMark.gameObject.SetActive(false);
        }

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate { OnClick(); });
    }

    private void OnClick()
    {
        if (IsInRecycle)
        {
            // Only one card shard can be selected at a time. Clicking an unselected shard first
            // removes any selected shard, and the code below then selects this one. Clicking the
            // shard that is already selected skips the removal and deselects it.
            if (item.Item.UniformRefdata.ItemType == ItemType.CardShard)
            {
                //同时只能选一个碎片
                if (RecycleBiz.HasTypeSelect(ItemType.CardShard))
                {
                    if(!selectGo.activeSelf)
                    RecycleBiz.RemoveTypeSelect(ItemType.CardShard);
                }
            }

            // The visibility of selectGo serves as the current selection state. The RecycleBiz
            // message then updates selectGo.
            if (selectGo.activeSelf == false)
                RecycleBiz.AddSelect(item);
            else
                RecycleBiz.RemoveSelect(item);
        }
        else
        {
            // Outside recycle mode, selectGo decides whether the CombineBiz gets a cancel event or
            // a select event.
            if (selectGo.activeSelf)
                Biz.CancelSetEquipEvent(item);
            else
                Biz.SelectSetEquipEvent(item);
        }
    }

    private void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        WinMsg.UnregisterMsg(WinMsgType.RecycleSelectChange, OnSelectChange);
    }

    private void OnItemStackChange(ItemStack _itemStack)
    {
        // A null stack leaves the cell showing whatever it had before.
        if (_itemStack == null)
            return;

        // Disposing the old count subscription stops an earlier stack's count changes from writing
        // into this cell.
        UGUITool.DisposeSubscribeList(subscribe);

        RefUniformItem itemRef = _itemStack.Item.UniformRefdata;

        //根据不同的品质 等 设置不同的底框 等
        RefIcon.SetSprite(imgIconBg, string.Format("equipQualityBG_{0}", itemRef.Quality));

        if(!string.IsNullOrEmpty( itemRef.Icon) )
        {
            RefIcon.SetSprite(imgIcon, itemRef.Icon);
            // The frame is set only for the Normal and Shard frame types, and only when the icon
            // is not empty; otherwise the previous frame sprite stays.
            switch ((ItemFrameType)itemRef.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", itemRef.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", itemRef.Quality));
                    break;
            }
        }
        

        //物品数量
        subscribe.Add(_itemStack.Count.Subscribe(x => { 
            // On the recycle screen, and for equips elsewhere, a count of 1 or less shows blank
            // text. Other items outside recycle mode always show the count, and they show the
            // selection panel once the count reaches 0.
            if (IsInRecycle)
                txtCount.text = x <= 1 ? string.Empty : x.ToString();
            else
            {
                //非回收界面，装备和碎片的区别
                if(_itemStack is HeroEquip)
                {
                    txtCount.text = x <= 1 ? string.Empty : x.ToString();
                }
                else
                {
                    selectGo.SetActive(x == 0);
                    txtCount.text = x.ToString();
                }
            }
        }));

        //装备等级
        if (_itemStack is HeroEquip)
        {
            txtLvl.text = GameMessage.GetLang("LvKey") + ((HeroEquip)_itemStack).EnchantLvl.Value;
        }
        else
        {
            txtLvl.text = string.Empty;
        }
    }

    private void OnSelectChange(params object[] _objs)
    {
        // The payload order is the item first and the selected flag second, matching what
        // RecycleBiz sends.
        ItemStack item = (ItemStack)_objs[0];
        bool isSelect = (bool)_objs[1];

        if(item == this.item)
        {
            selectGo.SetActive(isSelect);
        }
    }

}
