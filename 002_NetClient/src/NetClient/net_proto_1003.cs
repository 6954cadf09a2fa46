/*
 * Defines five message bodies around HeroMagicArray. HeroMagicArrayMainChange sends a slot and a
 * hero id. HeroMagicArrayQuery is an empty request whose reply, HeroMagicArrayQueryOk, carries a
 * counted list. HeroMagicArrayUpdate sends two slot bytes, and HeroMagicArrayUpdateOk holds a
 * GainItemBatch and a level. Each type keeps Size equal to what Pack writes, and Unpack reads
 * fields in the order Pack writes them.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    //英雄增加槽切换
    public class HeroMagicArrayMainChange : IProtoBody
    {
        public byte _slot;
        public UInt16 _hero_id;

        public HeroMagicArrayMainChange()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // 3 = 1 for the slot byte + 2 for the UInt16 hero id.
                size += 3;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_slot);
            ps.WriteUInt16(_hero_id);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _slot = ps.ReadByte();
                _hero_id = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

    public class HeroMagicArrayQuery : IProtoBody
    {

        public HeroMagicArrayQuery()
        {
        }

        override internal int Size
        {
            get {
                return 0;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    };

    public class HeroMagicArrayQueryOk : IProtoBody
    {
        public List<HeroMagicArray> _infos;

        public HeroMagicArrayQueryOk()
        {
            // Created up front so an empty reply packs a count of zero and Unpack can append
            // directly.
            _infos = new List<HeroMagicArray>();
        }

        override internal int Size
        {
            get {
                int size = 0;
                for (int i = 0; i < _infos.Count; i++) {
                    size += _infos[i].Size;
                }
                // The 2 is the UInt16 count, so three entries whose Size were 5 each would give
                // 17.
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            // Only the low 16 bits of the count are written, so the list must stay at 65535
            // entries or fewer.
            ps.WriteUInt16((UInt16)_infos.Count);
            for (int i = 0; i < _infos.Count; i++) {
                _infos[i].Pack(ps);
            }
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                UInt16 _infos_count = ps.ReadUInt16();
                for (int i = 0; i < _infos_count; i++) {
                    HeroMagicArray v = new HeroMagicArray();
                    // A failed entry stops decoding with false, and entries added before it stay
                    // in the list. Because the list is never cleared, a second Unpack on the same
                    // instance appends after the first.
                    if (!v.Unpack(ps)) {
                        return false;
                    }
                    _infos.Add(v);
                }
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

    public class HeroMagicArrayUpdate : IProtoBody
    {
        public byte _main_slot;
        public byte _slot;

        public HeroMagicArrayUpdate()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                size += 2;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_main_slot);
            ps.WriteByte(_slot);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _main_slot = ps.ReadByte();
                _slot = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };



    //英雄增加槽升级
    public class HeroMagicArrayUpdateOk : IProtoBody
    {
        public byte _level;
        public GainItemBatch _consumes;

        public HeroMagicArrayUpdateOk()
        {
            // The batch object is created here, so Pack and Unpack never see a null _consumes, and
            // Unpack fills this instance in place.
            _consumes = new GainItemBatch();
        }

        override internal int Size
        {
            get {
                int size = 0;
                // The batch's own size, which can vary with its contents, plus one byte for
                // _level.
                size += _consumes.Size;
                size += 1;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            // The batch comes before the level on the wire, and Unpack reads it first to match.
            _consumes.Pack(ps);
            ps.WriteByte(_level);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                // A false from the nested batch ends decoding before _level is read, so _level
                // keeps its previous value.
                if (!_consumes.Unpack(ps)) {
                    return false;
                }
                _level = ps.ReadByte();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };
}
