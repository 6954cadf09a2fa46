/*
 * Carries a list of FSMine records: a 16-bit count followed by each mine. Each mine's bytes are
 * sized, written and read by FSMine itself.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSRemoveMinesNotify : IProtoBody
    {
        public List<FSMine> _mines = new List<FSMine>();

        internal override int Size
        {
            get
            {
                int bodySize = 0;

                for (int i = 0; i < _mines.Count; ++i)
                {
                    bodySize += _mines[i].Size;
                }

                // The 2 covers the count, so with no mines the body is just those 2 bytes.
                bodySize += 2;

                return bodySize;
            }

        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_mines.Count);
            for (int i = 0; i < _mines.Count; ++i)
            {
                _mines[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 _mines_count = ps.ReadUInt16();
                for (int i = 0; i < _mines_count; ++i)
                {
                    FSMine value_mines = new FSMine();
                    // A mine that fails to unpack stops the loop and returns false, with only the
                    // earlier mines left in the list.
                    if (!value_mines.Unpack(ps))
                        return false;
                    _mines.Add(value_mines);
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
