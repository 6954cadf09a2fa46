/*
 * Holds a _wave byte and a list of UgcFormCardInfo monsters. Pack writes the byte, a 16-bit count
 * and each monster's own encoding. Unpack reads them back the same way, constructing and appending
 * each monster, and returns false on the first one that fails or on EosException.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcBeastTide : IProtoBody
    {
        public byte _wave;
        
        public List<UgcFormCardInfo> _monsters;
        
        public UgcBeastTide()
        {
            this._monsters = new List<UgcFormCardInfo>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < this._monsters.Count; i++)
                {
                    size += this._monsters[i].Size;
                }
                // 3 = 1 for _wave + 2 for the count. Four monsters of Size 3 each give 12 + 3 =
                // 15.
                return size + 3;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(this._wave);
            // The count is cast to ushort, so more than 65535 monsters would not round-trip.
            ps.WriteUInt16((ushort)this._monsters.Count);
            for (int i = 0; i < this._monsters.Count; i++)
            {
                this._monsters[i].Pack(ps);
            }
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._wave = ps.ReadByte();
                ushort count = ps.ReadUInt16();
                // New monsters are appended to _monsters without clearing it first.
                for (ushort index = 0; index < count; index += 1)
                {
                    UgcFormCardInfo ugcFormCardInfo = new UgcFormCardInfo();
                    if (!ugcFormCardInfo.Unpack(ps))
                    {
                        result = false;
                        return result;
                    }
                    this._monsters.Add(ugcFormCardInfo);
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
