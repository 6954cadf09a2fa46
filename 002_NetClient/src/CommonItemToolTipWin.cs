/*
 * Displays the item stack held in ItemManager.CurCommonItem as a tooltip: icon, background and
 * quality frame, localized name coloured by quality, count, and a description built per item type.
 * AddSubscribe wires two handlers, one for the stack itself and one for its count; both refresh
 * the action buttons through SwitchButton, and a count of zero closes the window. The button
 * handlers read the current stack again from ItemManager and hand it on through static fields or a
 * biz object before opening the sell, use, acquiring-way or compound windows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class CommonItemToolTipWin : UIBaseWindow
{
    private GameObject goConnent;

    private Image imgIconBg;

    private Image imgIcon;

    private Image imgQualityFrame;

    private Text txtName;

    private Text txtCount;

    private Text txtDescription;

    private Button btnSell;

    private Button btnUse;

    private Button btnAcquire;

    private Button btnCompound;

    private GameObject goSellPrice;

    private Text txtSellPrice;

    private ItemStack itemStack;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goConnent = transform.Find("Go_Conent").gameObject;

        imgIconBg = UGUITool.GetChildControl<Image>(goConnent, "Img_IconFrame");
        imgIcon = UGUITool.GetChildControl<Image>(goConnent, "Img_IconFrame/Img_Icon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(goConnent, "Img_IconFrame/Img_QualityFrame");

        txtName = UGUITool.GetChildControl<Text>(goConnent, "Txt_NameConent");
        txtCount = UGUITool.GetChildControl<Text>(goConnent, "Go_Count/Txt_CountConent");
        txtDescription = UGUITool.GetChildControl<Text>(goConnent, "Txt_DescripitionConent");

        btnSell = UGUITool.GetChildControl<Button>(goConnent, "Go_SellAndUse/Btn_Sell");
        btnUse = UGUITool.GetChildControl<Button>(goConnent, "Go_SellAndUse/Btn_Use");
        btnAcquire = UGUITool.GetChildControl<Button>(goConnent, "Go_SellAndUse/Btn_Acquire");
        btnCompound = UGUITool.GetChildControl<Button>(goConnent, "Go_SellAndUse/Btn_Compound");

        goSellPrice = UGUITool.GetChildControl<Transform>(goConnent, "Go_Saleprice").gameObject;
        txtSellPrice = UGUITool.GetChildControl<Text>(goConnent, "Go_Saleprice/Go_Price/Txt_Price");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }


    protected override void AddSubscribe()
    {
        // The Count subscription binds to the stack that is current when this runs, so
        // CurCommonItem.Value must be non-null here.
        subscribe.Add(Singleton<ItemManager>.Instance.CurCommonItem.Subscribe(x => OnShowCommonItem(x)));
        subscribe.Add(Singleton<ItemManager>.Instance.CurCommonItem.Value.Count.Subscribe(x => OnShowCommonItem(x)));
    }

    private void OnShowCommonItem(int count)
    {
        // Zero means the stack is used up, so the tooltip closes instead of showing an empty
        // stack.
        if (count == 0)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        }
        else
        {
            txtCount.text = count.ToString();
            // Rerun because the compound button depends on the count; SwitchButton reads the
            // itemStack field, so this path needs the stack handler to have run first.
            SwitchButton();
        }
    }

    private void OnShowCommonItem(ItemStack _itemStack)
    {
        // A null stack leaves the previous display as it was.
        if (_itemStack == null)
        {
            return;
        }

        itemStack = _itemStack;

        SwitchButton();

        RefUniformItem itemRef = itemStack.Item.UniformRefdata;

        // Quality indexes the constant key tables and the colour table, so it must be within their
        // range.
        RefIcon.SetSprite(imgIconBg, Constant.itemBgKeySet[itemRef.Quality]);

        RefIcon.SetSprite(imgIcon, itemRef.Icon);

        // Only the Normal and Shard frame types set the frame sprite; any other type keeps
        // whatever sprite the frame already had.
        switch ((ItemFrameType)itemRef.FrameType)
        {
            case ItemFrameType.Normal:
            {
                RefIcon.SetSprite(imgQualityFrame, Constant.itemFrameKeySet[itemRef.Quality]);
                break;
            }
            case ItemFrameType.Shard:
            {
                RefIcon.SetSprite(imgQualityFrame, Constant.itemShardFrameKeySet[itemRef.Quality]);
                break;
            }
        }

        txtName.text = GameMessage.GetLang(itemRef.Name);
        txtName.color = Constant.QualityColor[itemRef.Quality];

        txtCount.text = _itemStack.Count.ToString();

        txtDescription.text = GetItemDescription(_itemStack.Item.UniformRefdata.ItemID);
    }

    private void OnBtnSellClick()
    {
        // The sale window takes its stack from this static field, so it is set before the window
        // opens.
        RecycleBiz.saleItemStack = Singleton<ItemManager>.Instance.CurCommonItem.Value;
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackItemSaleWin");
    }

    private void OnBtnUseClick()
    {
        RefUniformItem itemRef = Singleton<ItemManager>.Instance.CurCommonItem.Value.Item.UniformRefdata;

        // Using one of these items is refused with a tip when the matching currency is already at
        // or above its absolute limit; for example, with a limit of 100 and 100 held, the use
        // window does not open.
        if (itemRef.ItemType == ItemType.VigourDan && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullUseTip"), 200f, 1f);
            return;
        }

        if (itemRef.ItemType == ItemType.EnergyDan && Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullUseTip"), 200f, 1f);
            return;
        }

        ItemUseBiz biz = new ItemUseBiz(itemRef.ItemID);
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackItemUseWin", biz);
    }

    private void OnBtnAcquireClick()
    {
        ItemAcquiringWayWin.ItemId = Singleton<ItemManager>.Instance.CurCommonItem.Value.Item.UniformRefdata.ItemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
    }

    private void OnBtnCompoundClick()
    {
        RecycleBiz.compoundItemStack = Singleton<ItemManager>.Instance.CurCommonItem.Value;
        Singleton<UIWindowController>.Instance.OpenWindow("BackPackEquipCompoundWin");
    }

    private void SwitchButton()
    {
        RefUniformItem itemRef = itemStack.Item.UniformRefdata;

        btnSell.gameObject.SetActive(itemRef.Putable);
        goSellPrice.SetActive(itemRef.Putable);

        if (itemRef.Putable)
        {
            txtSellPrice.text = itemRef.Price.ToString();

            // SwitchButton runs on every stack and count change, so listeners are cleared before
            // adding; otherwise one click would call the handler several times.
            btnSell.onClick.RemoveAllListeners();

            btnSell.onClick.AddListener(OnBtnSellClick);
        }

        btnUse.gameObject.SetActive(itemRef.Useable);

        if (itemRef.Useable)
        {
            btnUse.onClick.RemoveAllListeners();

            btnUse.onClick.AddListener(OnBtnUseClick);
        }

        // Only equipment shards can compound, and only once the held count reaches the ShardCount
        // from RefEquipShard: 8 held against a ShardCount of 10 gives false, while 10 gives true.
        bool canCompound = false;
        if (itemRef.ItemType == ItemType.EquipShard)
        {
            canCompound = itemStack.Count.Value >= RefEquipShard.GetRefdata(itemStack.Item.UniformRefdata.ItemID).ShardCount;
        }

        // Acquire shows only for items that can neither be used nor compounded; otherwise it is
        // hidden and Compound follows canCompound. Use is set separately, so a usable shard that
        // can compound shows both Use and Compound.
        bool needShow = !itemRef.Useable && !canCompound;
        if (needShow)//纯道具
        {
            btnAcquire.gameObject.SetActive(true);
            btnCompound.gameObject.SetActive(false);

            btnAcquire.onClick.RemoveAllListeners();

            btnAcquire.onClick.AddListener(OnBtnAcquireClick);
        }
        else
        {
            btnAcquire.gameObject.SetActive(false);

            if (canCompound)//碎片类
            {
                btnCompound.gameObject.SetActive(true);

                btnCompound.onClick.RemoveAllListeners();

                btnCompound.onClick.AddListener(OnBtnCompoundClick);
            }
            else
            {
                btnCompound.gameObject.SetActive(false);//可用类
            }
        }
    }

    /// <summary>
    /// 获取物品描述
    /// </summary>
    /// <param name="_itemId">物品id</param>
    /// <returns>物品描述</returns>
    private string GetItemDescription(int _itemId)
    {
        RefUniformItem itemRef = RefUniformItem.GetRefdata(_itemId);

        switch (itemRef.ItemType)
        {
            case ItemType.UGCCardShard:
            {
                // The shard id maps to a UGC card entry, whose own item supplies the name and
                // whose card type picks the cost table; cost stays 0 for card types other than
                // monster and trap.
                RefUgcCardId ugcRef = RefUgcCardId.GetRefdataByUGCCardShardId(_itemId);

                RefUniformItem refUniformItem = RefUniformItem.GetRefdata(ugcRef.itemId);

                string ugcName = GameMessage.GetLang(refUniformItem.Name);

                int cost = 0;
                switch (ugcRef.cardType)
                {
                    case UGCCardType.MonsterCard:
                    {
                        cost = RefMosterCard.GetRefData(ugcRef.ugcCardId, 0).cardCost;
                        break;
                    }
                    case UGCCardType.TrapCard:
                    {
                        cost = RefUGCTrap.GetRefData(ugcRef.ugcCardId, 0).shardCost;
                        break;
                    }
                }
                // The description text is formatted with the cost followed by the card name three
                // times.
                return GameMessage.GetLang(itemRef.Description, cost, ugcName, ugcName, ugcName);
            }
            case ItemType.Rune:
            {
                string str = string.Empty;
                RefRune refRune = RefRune.GetRefData(_itemId);
                // AttributeType and AttributeValue are paired by index, giving one line per
                // attribute such as "name + 20" ending in CRLF; a rune with no attributes gets an
                // empty string.
                for (int i = 0; i < refRune.AttributeType.Count; i++)
                {
                    string attName = GameMessage.GetLang(refRune.AttributeType[i].ToString());
                    str += StringUtil.StringBuild(attName, " + ",
                        refRune.AttributeValue[i], "\r\n");
                }

                return str;
            }
            default:
            {
                return GameMessage.GetLang(itemRef.Description);
            }
        }
    }
}
