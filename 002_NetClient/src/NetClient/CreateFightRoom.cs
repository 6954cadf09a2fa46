/*
 * Request body holding a room type, a list of 16-bit hero ids and a one-byte combo index. On the
 * wire the combo index comes last, after the hero list, whatever the order of the field
 * declarations.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class CreateFightRoom : IProtoBody
    {
        public ushort _room_type_id;
        public byte _combo_idx;
        public List<ushort> _hero_ids = new List<ushort>();
        
        public CreateFightRoom()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                // Each hero id takes two bytes. The remaining five are the room type, the list
                // count and the combo index, so three heroes give 6 + 5 = 11.
                size += _hero_ids.Count * 2;
                size += 2;
                size += 2;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_room_type_id);
            ps.WriteUInt16((ushort)_hero_ids.Count);
            for (int i = 0; i < _hero_ids.Count; i++)
                ps.WriteUInt16(_hero_ids[i]);
            // Written after the list; Unpack reads it only after consuming every hero id.
            ps.WriteByte(_combo_idx);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _room_type_id = ps.ReadUInt16();
                int count_of__hero_ids = ps.ReadUInt16();
                for (int i = 0; i < count_of__hero_ids; i++)
                {
                    _hero_ids.Add(ps.ReadUInt16());
                }
                _combo_idx = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
