/*
 * Sends equipment decompose and compose, hero decompose and item sale requests. Each result comes
 * back through a typed callback, not a return value.
 */
using System;
using System.Collections.Generic;
using NetClient;

public interface IRecycleModel
{
    void SendEquipDecompose(List<uint> idList,Action<GainItemBatch> _callBack);

    void SendHeroDecompose(ushort _heroId,ushort _count, Action<List<OtherItem2>> _callBack);

	void SendSellItem(ushort _itemId,ushort _count,bool equip, Action<OtherItem2> _callBack);

	void SendEquipCompose(ushort _itemId, bool _total, Action<GainItemBatch> _callBack);
}
