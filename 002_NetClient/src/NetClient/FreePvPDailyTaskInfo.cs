/*
 * Serializes one daily-task entry as a byte, a UInt16 and a bool, in that order;
 * FreePvPQueryDailyTaskOk reads these in sequence as its list items.
 */
using System;

namespace NetClient
{
    public class FreePvPDailyTaskInfo : IProtoBody
    {
        public byte _id;
        public UInt16 _progress;
        public bool _got;


        /// <summary>
        /// Fixed at 1 + 2 + 1 = 4 bytes.
        /// </summary>
        internal override int Size
        {
            get
            {
                int size= 0;

                size += 1; // _id
                size += 2; // _progress
                size += 1; // _got

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteByte(_id);
            ps.WriteUInt16(_progress);
            ps.WriteBool(_got);
        }

        /// <summary>
        /// Returns false on EosException; fields read before it keep their new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _id = ps.ReadByte();
                _progress = ps.ReadUInt16();
                _got = ps.ReadBool();
            }
            catch ( ProtoBodyStream.EosException e)
            {
                return false;
            }

            return true;
        }
    }
} // namespace NetClient
