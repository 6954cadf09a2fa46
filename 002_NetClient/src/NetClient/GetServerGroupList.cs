/*
 * Defines an empty request and a reply carrying a list of ServerGroup entries. The reply encodes a
 * UInt16 count followed by each entry. Size sums the entries and adds two bytes for the count, and
 * Unpack mirrors Pack by reading the count and then unpacking that many entries in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{

    public class GetServerGroupList : IProtoBody
    {
        public GetServerGroupList()
        {
        }
        internal override int Size
        {
            get
            {
                return 0;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            return true;
        }
    }

    public class GetServerGroupListOk : IProtoBody
    {
        /// <summary>
        /// Starts empty, so Size and Pack work on a fresh reply and Unpack can append to it
        /// directly.
        /// </summary>
        public List<ServerGroup> _sgs = new List<ServerGroup> ();
        public GetServerGroupListOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int index = 0; index < _sgs.Count; index++)
                {
                    size += _sgs[index].Size;
                }
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_sgs.Count);
            for (int index = 0; index < _sgs.Count; index++)
            {
                _sgs[index].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // A failure in any entry, or a stream that runs out, ends with false; entries
                // unpacked before that point remain in _sgs.
                ushort _sgs_size = ps.ReadUInt16();
                for (int index = 0; index < _sgs_size; index++)
                {
                    var tmp_Sgs = new ServerGroup ();
                    if (!tmp_Sgs.Unpack(ps))
                    {
                        return false;
                    }
                    _sgs.Add(tmp_Sgs);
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
