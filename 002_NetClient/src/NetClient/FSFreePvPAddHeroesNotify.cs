/*
 * Packs a timestamp and three separate lists: FSHero records, hero names as terminated UTF-8
 * strings, and FSStopState records. Each list is written as a 16-bit count followed by its
 * entries. Unpack reads them back in the same order, appending to the lists it already holds.
 * Nothing in this code ties the three counts together, so each list is sized and read on its own.
 */
using System;
using System.Text;
using System.Collections.Generic;

// AUTO GENERATED, DO NOT MODIFY
namespace NetClient
{
public class FSFreePvPAddHeroesNotify : IProtoBody
{
    public uint _timestamp;
    public List<FSHero> _heroes = new List<FSHero>();
    public List<string> _hero_names = new List<string>();
    public List<FSStopState> _stop_states = new List<FSStopState>();

    public FSFreePvPAddHeroesNotify()
    {
    }

    internal override int Size
    {
        get
        {
            int size = 0;
            for (var i_heroes = 0; i_heroes < _heroes.Count; ++i_heroes) {
                size += _heroes[i_heroes].Size;
            }
            for (var i_hero_names = 0; i_hero_names < _hero_names.Count; ++i_hero_names) {
                // GetByteCount gives encoded bytes, not characters: "ab" counts 2, and "é" alone
                // also counts 2. Non-ASCII names therefore make the packed size larger than the
                // string length.
                size += System.Text.Encoding.UTF8.GetByteCount(_hero_names[i_hero_names]);
            }
            size += _hero_names.Count; // string terminators.
            for (var i_stop_states = 0; i_stop_states < _stop_states.Count; ++i_stop_states) {
                size += _stop_states[i_stop_states].Size;
            }
            // The 10 fixed bytes are the 4-byte timestamp and three 2-byte counts. Names "abc" and
            // "de" with empty hero and stop-state lists give 10 + 5 + 2 = 17.
            size += 10;
            return size;
        }
    }

    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_timestamp);
        // Each count is cast to 16 bits, so each list must hold at most 65535 entries for Unpack
        // to read the same number back.
        ps.WriteUInt16((ushort)_heroes.Count);
        for (var i_heroes = 0; i_heroes < _heroes.Count; ++i_heroes) {
            _heroes[i_heroes].Pack(ps);
        }
        ps.WriteUInt16((ushort)_hero_names.Count);
        for (var i_hero_names = 0; i_hero_names < _hero_names.Count; ++i_hero_names) {
            ps.WriteUtf8StringZ(_hero_names[i_hero_names]);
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
            _timestamp = ps.ReadUInt32();
            ushort heroes_len = ps.ReadUInt16();
            for (var i_heroes = 0; i_heroes < heroes_len; ++i_heroes) {
                FSHero body = new FSHero();
                if (!body.Unpack(ps)) {
                    return false;
                }
                _heroes.Add(body);
            }
            ushort hero_names_len = ps.ReadUInt16();
            for (var i_hero_names = 0; i_hero_names < hero_names_len; ++i_hero_names) {
                _hero_names.Add(ps.ReadUtf8StringZ());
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
