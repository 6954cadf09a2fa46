/*
 * Encodes two independent lists, byte values in _monsters and ushort values in _hero_ids, each
 * preceded by a 16-bit count. Pack and Unpack process the monster list fully before the hero list,
 * so the second count sits right after the last monster byte.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcAttackForm : IProtoBody
    {
        public List<byte> _monsters;
        
        public List<ushort> _hero_ids;
        
        public UgcAttackForm()
        {
            this._monsters = new List<byte>();
            this._hero_ids = new List<ushort>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += this._monsters.Count;
                size += this._hero_ids.Count * 2;
                // Monsters cost 1 byte each, heroes 2 each, plus 4 for the two counts. For
                // example, 3 monsters and 2 heroes give 3 + 4 + 4 = 11.
                return size + 4;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            // Each list must stay within 65535 entries because its count is cast to ushort.
            ps.WriteUInt16((ushort)this._monsters.Count);
            for (int i = 0; i < this._monsters.Count; i++)
            {
                ps.WriteByte(this._monsters[i]);
            }
            ps.WriteUInt16((ushort)this._hero_ids.Count);
            for (int i = 0; i < this._hero_ids.Count; i++)
            {
                ps.WriteUInt16(this._hero_ids[i]);
            }
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                // Values are appended to the existing lists, and an EosException partway leaves
                // whatever was already read in them.
                ushort monsterCount = ps.ReadUInt16();
                for (ushort monsterIndex = 0; monsterIndex < monsterCount; monsterIndex += 1)
                {
                    this._monsters.Add(ps.ReadByte());
                }
                ushort heroCount = ps.ReadUInt16();
                for (ushort heroIndex = 0; heroIndex < heroCount; heroIndex += 1)
                {
                    this._hero_ids.Add(ps.ReadUInt16());
                }
            }
            catch (ProtoBodyStream.EosException)
            {
                result = false;
                return result;
            }
            result = true;
            return result;
        }
    }
}
