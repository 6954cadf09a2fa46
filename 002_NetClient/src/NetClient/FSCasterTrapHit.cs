/*
 * Serializes a skill instance id, a hit id, a position and rotation, a hit index, a count-prefixed
 * list of FSTrapHitTarget entries, a count-prefixed list of floats and a timestamp. Both lists put
 * a ushort count ahead of their items, and Unpack reads fields back in Pack's order.
 */
namespace NetClient
{
public class FSCasterTrapHit : IProtoBody
{
    public System.Collections.Generic.List<FSTrapHitTarget> _targets = new System.Collections.Generic.List<FSTrapHitTarget>();
    /// <summary>
    /// Floats are packed as bare 4-byte values with no per-item header.
    /// </summary>
    public System.Collections.Generic.List<float> _client_data = new System.Collections.Generic.List<float>();
    public uint _skill_inst_id;
    public byte _hit_id;
    public float _x;
    public float _z;
    public float _rot;
    public byte _hit_idx;
    public uint _timestamp;

    public FSCasterTrapHit()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            for (int j=0; j<_targets.Count; j++)
            {
                size += _targets[j].Size;
            }
            // Each float costs 4 bytes.
            size += _client_data.Count * 4;
            // 26 = 4 + 1 + 12 + 1 + 2 + 2 for the two list counts, + 4. With no targets and three
            // floats the body is 26 + 12 = 38.
            size += 26;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_skill_inst_id);
        // _hit_id and _hit_idx are single bytes, so only values 0 to 255 fit.
        ps.WriteByte(_hit_id);
        ps.WriteFloat(_x);
        ps.WriteFloat(_z);
        ps.WriteFloat(_rot);
        ps.WriteByte(_hit_idx);
        ps.WriteUInt16((ushort)(_targets.Count));
        for (int j=0; j<_targets.Count;j++)
        {
            _targets[j].Pack(ps);
        }
        ps.WriteUInt16((ushort)(_client_data.Count));
        for (int j=0; j<_client_data.Count;j++)
        {
            ps.WriteFloat(_client_data[j]);
        }
        ps.WriteUInt32(_timestamp);
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _skill_inst_id = ps.ReadUInt32();
            _hit_id = ps.ReadByte();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _hit_idx = ps.ReadByte();
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSTrapHitTarget le = new FSTrapHitTarget();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _targets.Add(le);
            }
            // The float count follows the last target and is read only after every target entry
            // succeeds.
            ushort cnt_2 = ps.ReadUInt16();
            for (int j=0; j<cnt_2; j++)
            {
                _client_data.Add(ps.ReadFloat());
            }
            _timestamp = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}
}
