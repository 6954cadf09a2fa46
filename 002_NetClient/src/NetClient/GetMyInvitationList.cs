/*
 * Defines an empty request and a reply listing InvitationInfo records. The reply writes a 16-bit
 * record count and then each record. Unpack reads the count, then creates, unpacks and appends one
 * record per iteration, and stops with false on the first failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{

    public class GetMyInvitationList : IProtoBody
    {
        public GetMyInvitationList()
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

    /// <summary>
    /// Reply body; Size is 2 plus each record's Size, so three records of 20 bytes each give 2 + 60
    /// = 62.
    /// </summary>
    public class GetMyInvitationListOk : IProtoBody
    {
        public List<InvitationInfo> _player_infos = new List<InvitationInfo> ();
        public GetMyInvitationListOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int index = 0; index < _player_infos.Count; index++)
                {
                    size += _player_infos[index].Size;
                }
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            // Unpack expects exactly this many records to follow the count, so the count and the
            // record loop must stay in step.
            ps.WriteUInt16((ushort)_player_infos.Count);
            for (int index = 0; index < _player_infos.Count; index++)
            {
                _player_infos[index].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // Records are added to the list already present, so unpacking into a fresh
                // instance yields exactly the transmitted records.
                ushort _player_infos_size = ps.ReadUInt16();
                for (int index = 0; index < _player_infos_size; index++)
                {
                    var tmp_Player_infos = new InvitationInfo ();
                    if (!tmp_Player_infos.Unpack(ps))
                    {
                        return false;
                    }
                    _player_infos.Add(tmp_Player_infos);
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
