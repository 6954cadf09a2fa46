/*
 * Encodes an entry made of _id, _slot, a _cd_ing flag, a _cd_tm value and a list of helper
 * strings. Pack writes the fixed fields, then a 16-bit count, then each string through
 * WriteUtf8StringZ. Unpack reads the same sequence back and appends the strings to _helper_list.
 * Size adds each string's UTF-8 length to a ten-byte fixed part.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
    public class UGCTBSet : IProtoBody
    {
        public ushort _id;
        
        public byte _slot;
        
        public bool _cd_ing;
        
        public uint _cd_tm;
        
        public List<string> _helper_list;
        
        public UGCTBSet()
        {
            this._helper_list = new List<string>();
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < this._helper_list.Count; i++)
                {
                    // GetByteCount throws on a null string, so Size requires every element of
                    // _helper_list to be non-null.
                    size += Encoding.UTF8.GetByteCount(this._helper_list[i]);
                    // Each string also costs one byte beyond its UTF-8 bytes, the same allowance
                    // Size makes for every string written with WriteUtf8StringZ in these classes.
                    size++;
                }
                // 10 = 2 (_id) + 1 (_slot) + 1 (_cd_ing) + 4 (_cd_tm) + 2 (count). For helpers
                // "ab" and "é" the total is (2+1) + (2+1) + 10 = 16.
                return size + 10;
            }
        }
        
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(this._id);
            ps.WriteByte(this._slot);
            ps.WriteBool(this._cd_ing);
            ps.WriteUInt32(this._cd_tm);
            // The count is cast to ushort, so more than 65535 helpers would not round-trip.
            ps.WriteUInt16((ushort)this._helper_list.Count);
            for (int i = 0; i < this._helper_list.Count; i++)
            {
                ps.WriteUtf8StringZ(this._helper_list[i]);
            }
        }
        
        internal override bool Unpack(ProtoBodyStream ps)
        {
            bool result;
            try
            {
                this._id = ps.ReadUInt16();
                this._slot = ps.ReadByte();
                this._cd_ing = ps.ReadBool();
                this._cd_tm = ps.ReadUInt32();
                ushort count = ps.ReadUInt16();
                for (ushort index = 0; index < count; index += 1)
                {
                    // Strings are appended to the existing list, so a reused instance keeps its
                    // earlier helpers ahead of the new ones.
                    this._helper_list.Add(ps.ReadUtf8StringZ());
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
