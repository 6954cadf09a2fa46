/*
 * Carries a count-prefixed list of UgcOpponent entries. Pack writes a UInt16 count and then each
 * opponent, Unpack reads that many back, and Size adds the 2-byte count to the opponents' sizes.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQuerySceneOk : IProtoBody
    {
        public List<UgcOpponent> _oppos = new List<UgcOpponent>();

        public UgcQuerySceneOk()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _oppos.Count; i++)
                {
                    size += _oppos[i].Size;
                }
                size += 2;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_oppos.Count);
            for (int i = 0; i < _oppos.Count; i++)
            {
                _oppos[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 cnt;
                // The count controls the loop. If it is larger than the data that follows, Unpack
                // ends with false, either from the caught EosException or from a failing
                // UgcOpponent.Unpack.
                cnt = ps.ReadUInt16();
                for (int i = 0; i < cnt; i++)
                {
                    UgcOpponent info = new UgcOpponent();
                    if (!info.Unpack(ps))
                        return false;
                    _oppos.Add(info);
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
