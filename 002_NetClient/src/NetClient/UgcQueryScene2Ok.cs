/*
 * Carries two count-prefixed lists: UgcResIsland entries followed by UgcBaseIsland entries. Pack
 * writes each list as a UInt16 count and its elements, Unpack reads them back in the same order,
 * and Size adds the element sizes to the two counts.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class UgcQueryScene2Ok : IProtoBody
    {
        public List<UgcResIsland> _res_islands = new List<UgcResIsland>();
        public List<UgcBaseIsland> _base_islands = new List<UgcBaseIsland>();

        public UgcQueryScene2Ok()
        {
        }

        internal override int Size
        {
            get
            {
                int size = 0;
                for (int i = 0; i < _res_islands.Count; i++)
                {
                    size += _res_islands[i].Size;
                }
                for (int i = 0; i < _base_islands.Count; i++)
                {
                    size += _base_islands[i].Size;
                }
                // The 4 bytes are the two UInt16 counts. For example, one 20-byte island in each
                // list gives 44.
                size += 4;
                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((UInt16)_res_islands.Count);
            for (int i = 0; i < _res_islands.Count; i++)
            {
                _res_islands[i].Pack(ps);
            }
            ps.WriteUInt16((UInt16)_base_islands.Count);
            for (int i = 0; i < _base_islands.Count; i++)
            {
                _base_islands[i].Pack(ps);
            }
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                UInt16 cnt0;
                // The whole resource island list is read before the base island count, so the
                // second count is only found correctly if each UgcResIsland consumes exactly its
                // own bytes.
                cnt0 = ps.ReadUInt16();
                for (int i = 0; i < cnt0; i++)
                {
                    UgcResIsland info = new UgcResIsland();
                    if (!info.Unpack(ps))
                        return false;
                    _res_islands.Add(info);
                }
                UInt16 cnt1;
                cnt1 = ps.ReadUInt16();
                for (int i = 0; i < cnt1; i++)
                {
                    UgcBaseIsland info = new UgcBaseIsland();
                    // On failure Unpack returns false, and the resource islands plus any base
                    // islands read so far stay in their lists.
                    if (!info.Unpack(ps))
                        return false;
                    _base_islands.Add(info);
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
