/*
 * Packs one player's ids, name, kill count, score and timestamp, followed by counted lists of
 * FSHero and FSStopState records, and reads them back in the same order. Size adds the UTF-8
 * length of the name and each nested record's own Size to a fixed part. It must therefore be kept
 * in step with any change to Pack.
 */
using System;
using System.Text;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPAddPlayerNotify : IProtoBody
{
    public uint _sg_id;
    public byte _player_id;
    public string _name;
    public ushort _num_kills;
    public ushort _score;
    public uint _timestamp;
    public List<FSHero> _heroes = new List<FSHero>();
    public List<FSStopState> _stop_states = new List<FSStopState>();

    public FSFreePvPAddPlayerNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            // A null name adds no text bytes here; only the terminator byte in the fixed count
            // remains.
            if (_name != null) {
                size += System.Text.Encoding.UTF8.GetByteCount(_name);
            }
            for (var i_heroes = 0; i_heroes < _heroes.Count; ++i_heroes) {
                size += _heroes[i_heroes].Size;
            }
            for (var i_stop_states = 0; i_stop_states < _stop_states.Count; ++i_stop_states) {
                size += _stop_states[i_stop_states].Size;
            }
            // 18 = 4 (sg id) + 1 (player id) + 1 (name terminator) + 2 + 2 (kills, score) + 4
            // (timestamp) + 2 + 2 (two list counts). Name "abc" with empty lists packs to 21
            // bytes.
            size += 18;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_sg_id);
        ps.WriteByte(_player_id);
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt16(_num_kills);
        ps.WriteUInt16(_score);
        ps.WriteUInt32(_timestamp);
        ps.WriteUInt16((ushort)_heroes.Count);
        for (var i_heroes = 0; i_heroes < _heroes.Count; ++i_heroes) {
            _heroes[i_heroes].Pack(ps);
        }
        ps.WriteUInt16((ushort)_stop_states.Count);
        for (var i_stop_states = 0; i_stop_states < _stop_states.Count; ++i_stop_states) {
            _stop_states[i_stop_states].Pack(ps);
        }
    }

    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _sg_id = ps.ReadUInt32();
            _player_id = ps.ReadByte();
            // The name is read up to its terminator before the fixed-width fields that follow, so
            // a misplaced field shifts every read after it.
            _name = ps.ReadUtf8StringZ();
            _num_kills = ps.ReadUInt16();
            _score = ps.ReadUInt16();
            _timestamp = ps.ReadUInt32();
            ushort heroes_len = ps.ReadUInt16();
            for (var i_heroes = 0; i_heroes < heroes_len; ++i_heroes) {
                FSHero body = new FSHero();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _heroes.Add(body);
            }
            ushort stop_states_len = ps.ReadUInt16();
            for (var i_stop_states = 0; i_stop_states < stop_states_len; ++i_stop_states) {
                FSStopState body = new FSStopState();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _stop_states.Add(body);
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
