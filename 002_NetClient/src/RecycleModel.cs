/*
 * Sends the recycle requests over LogicSession and routes each reply to a callback: equipment
 * decompose, material decompose, selling and composing. Each send stores its callback in a field,
 * and the matching reply handler reads that field and then clears it. So only one pending request
 * of each kind is tracked, and a second send before the reply replaces the first callback. On
 * success, the handlers update ItemManager or clear RecycleBiz's static selection before calling
 * the callback. On failure they show a tip and never call the callback.
 */
using UnityEngine;
using NetClient;
using System.Collections.Generic;

public class RecycleModel : IPersistent, IRecycleModel
{
    private System.Action<List<OtherItem2>> decomposeHeroCallBack;
    private System.Action<GainItemBatch> decomposeEquipCallBack;
    private System.Action<OtherItem2> sellCallBack;
    private System.Action<GainItemBatch> composeCallBack;

    private int handleNum;

    public RecycleModel()
    {

    }

    public void Init()
    {

    }

    public void Unit()
    {

    }

    /// <summary>
    /// 废弃装备
    /// </summary>
    /// <param name="idList"></param>
    public void SendEquipDecompose(List<uint> idList, System.Action<GainItemBatch> _callBack)
    {
        // Any earlier equipment decompose callback still pending is replaced here.
        decomposeEquipCallBack = _callBack;
        EquipDecompose equipDecompose = new EquipDecompose();
        equipDecompose._equips.AddRange(idList);

        ProtoSend send = new ProtoSend(OutCodes.EquipDecompose, MessageType.Request, 122, equipDecompose, true);
        LogicSession.Instance.Send(send, OnRecvEquipDecompose);
    }

    /// <summary>
    /// 废弃材料
    /// </summary>
    /// <param name="_itemId"></param>
    /// <param name="_count"></param>
    /// <param name="_callBack"></param>
    public void SendHeroDecompose(ushort _itemId, ushort _count, System.Action<List<OtherItem2>> _callBack)
    {
        decomposeHeroCallBack = _callBack;
        HeroDecompose heroDecompose = new HeroDecompose();
        heroDecompose._item_id = _itemId;
        heroDecompose._count = _count;

        ProtoSend send = new ProtoSend(OutCodes.HeroDecompose, MessageType.Request, 122, heroDecompose, true);
        LogicSession.Instance.Send(send, OnRecvHeroDecompose);

        handleNum = _count;
    }

    public void SendSellItem(ushort _itemId, ushort _count, bool equip, System.Action<OtherItem2> _callBack)
    {
        sellCallBack = _callBack;
        SellItem sellItem = new SellItem();
        sellItem._item_id = _itemId;
        sellItem._quantity = _count;
        // The type field is 2 for equipment and 1 for anything else.
        sellItem._type = equip ? (byte)2 : (byte)1;

        ProtoSend send = new ProtoSend(OutCodes.SellItem, MessageType.Request, 122, sellItem, true);
        LogicSession.Instance.Send(send, OnRevSellItem);

        handleNum = _count;
    }

    public void SendEquipCompose(ushort _itemId, bool _total, System.Action<GainItemBatch> _callBack)
    {
        composeCallBack = _callBack;
        EquipCompose equipCompose = new EquipCompose();
        equipCompose._item_id = _itemId;
        equipCompose._total = _total;

        ProtoSend send = new ProtoSend(OutCodes.EquipCompose, MessageType.Request, 122, equipCompose, true);
        LogicSession.Instance.Send(send, OnRevEquipCompose);
    }

    private void OnRecvEquipDecompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.EquipDecomposeOk:
                EquipDecomposeOk equipDecomposeOk = new EquipDecomposeOk();
                _protoRecv.UnPack(equipDecomposeOk);

                // The inventory and the selection are updated before the callback runs, so the
                // callback sees the selected equips already removed and the new ones added.
                DecomposeEquipSuccessHandle(equipDecomposeOk._result);
                // The callback is called without a null check, so callers must pass a non-null
                // callback.
                decomposeEquipCallBack(equipDecomposeOk._result);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("ResolveFailureTips"), 200f, 1f);
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        // The callback is cleared after every reply, whether it succeeded or failed.
        decomposeEquipCallBack = null;
    }

    private void OnRecvHeroDecompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.HeroDecomposeOk:
                HeroDecomposeOk heroDecompose = new HeroDecomposeOk();
                _protoRecv.UnPack(heroDecompose);

                // On success the handler only clears the selection; the reward list is not applied
                // to any inventory here.
                DecomposeSuccessHandle(heroDecompose._rewards);
                decomposeHeroCallBack(heroDecompose._rewards);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("ResolveFailureTips"), 200f, 1f);
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        decomposeHeroCallBack = null;
    }

    private void DecomposeSuccessHandle(List<OtherItem2> rewardList)
    {
        RecycleBiz.selectList.Clear();
    }

    private void DecomposeEquipSuccessHandle(GainItemBatch _itemBatch)
    {
        HeroEquip equip = null;
        List<HeroEquip> equipList = new List<HeroEquip>();
        // Only the HeroEquip entries of the selection are removed from ItemManager. Other stacks
        // are just dropped when the list is cleared afterwards.
        for (int i = 0; i < RecycleBiz.selectList.Count; ++i)
        {
            equip = RecycleBiz.selectList[i] as HeroEquip;
            if(equip != null)
            {
                equipList.Add((HeroEquip)RecycleBiz.selectList[i]);
            }
        }
        Singleton<ItemManager>.Instance.DeleteEquipmentList(equipList);
        Singleton<ItemManager>.Instance.AddEquipList(_itemBatch._equip_set);
        RecycleBiz.selectList.Clear();
    }

    private void OnRevSellItem(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OtherItem2:
                OtherItem2 item2 = new OtherItem2();
                _protoRecv.UnPack(item2);
                // Depends on RecycleBiz.saleItemStack being the sold stack. Only equipment is
                // removed locally before the callback.
                if (RecycleBiz.saleItemStack.Item.UniformRefdata.ItemType == ItemType.Equip)
                {
                    Singleton<ItemManager>.Instance.DeleteOneEquipment((HeroEquip)RecycleBiz.saleItemStack);
                }
                sellCallBack(item2);
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("SellFailure"), 200f, 1f);
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                break;
        }
        sellCallBack = null;
    }

    private void OnRevEquipCompose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch ( _protoRecv.InCode)
        {
            case InCodes.EquipComposeOk:
            EquipComposeOk composeOk = new EquipComposeOk();
            _protoRecv.UnPack(composeOk);
            // On success the composed items go straight to the callback, and ItemManager is not
            // updated here.
            composeCallBack(composeOk._items);
            break;
            case InCodes.OpNg:
            GameMessage.TipsMessage(GameMessage.GetLang("CompoundFailure"), 200f, 1f);
            break;
            default:
            GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
            break;
        }
        composeCallBack = null;
    }
}
