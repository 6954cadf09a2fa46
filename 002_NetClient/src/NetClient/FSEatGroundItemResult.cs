/*
 * Serializes an item instance id, a signed hp change and a count-prefixed list of FSBuff entries.
 */
namespace NetClient
{
public class FSEatGroundItemResult : IProtoBody
{
    public System.Collections.Generic.List<FSBuff> _add_buffs = new System.Collections.Generic.List<FSBuff>();
    public ushort _item_inst_id;
    /// <summary>
    /// Signed, so a negative change survives the round trip.
    /// </summary>
    public int _add_hp;

    public FSEatGroundItemResult()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_add_buffs.Count; j++)
            {
                size += _add_buffs[j].Size;
            }
            // 8 = 2 + 4 + 2 for the count. Each FSBuff adds its own Size.
            size += 8;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_item_inst_id);
        ps.WriteInt32(_add_hp);
        ps.WriteUInt16((ushort)(_add_buffs.Count));
        for (int j=0; j<_add_buffs.Count;j++)
        {
            _add_buffs[j].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _item_inst_id = ps.ReadUInt16();
            _add_hp = ps.ReadInt32();
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                // Entries are appended to _add_buffs, so unpacking twice into one object doubles
                // the list.
                FSBuff le = new FSBuff();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _add_buffs.Add(le);
            }
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
