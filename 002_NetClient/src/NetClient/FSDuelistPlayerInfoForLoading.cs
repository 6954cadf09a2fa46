/*
 * Serializes progress, player id and camp bytes, a UTF-8 name written with WriteUtf8StringZ, a
 * level byte and a count-prefixed list of FSDuelistHeroInfo. The name is the only variable-width
 * scalar, so Size must measure it to stay in step with Pack.
 */
namespace NetClient
{
public class FSDuelistPlayerInfoForLoading : IProtoBody
{
    public System.Collections.Generic.List<FSDuelistHeroInfo> _hero_infos = new System.Collections.Generic.List<FSDuelistHeroInfo>();
    public byte _loading_progress;
    public byte _player_id;
    public byte _camp;
    public string _name;
    public byte _level;

    public FSDuelistPlayerInfoForLoading()
    {
    }

    internal override int Size
    {
        get {
            int size = 0;
            if (_name != null)
            {
                // Counts UTF-8 bytes, not characters. A null _name adds nothing at this step.
                size += System.Text.Encoding.UTF8.GetByteCount(_name);
            }
            for (int j=0; j<_hero_infos.Count; j++)
            {
                size += _hero_infos[j].Size;
            }
            // 7 = six fixed bytes (three single bytes, the level byte and the 2-byte count) plus
            // one further byte. A name of "Ann" with two heroes gives 3 + 16 + 7 = 26.
            size += 7;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_loading_progress);
        ps.WriteByte(_player_id);
        ps.WriteByte(_camp);
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_level);
        ps.WriteUInt16((ushort)(_hero_infos.Count));
        for (int j=0; j<_hero_infos.Count;j++)
        {
            _hero_infos[j].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _loading_progress = ps.ReadByte();
            _player_id = ps.ReadByte();
            _camp = ps.ReadByte();
            _name = ps.ReadUtf8StringZ();
            _level = ps.ReadByte();
            ushort cnt = ps.ReadUInt16();
            for (int j=0; j<cnt; j++)
            {
                FSDuelistHeroInfo le = new FSDuelistHeroInfo();
                if (le.Unpack(ps) == false)
                {
                    return false;
                }
                _hero_infos.Add(le);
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
