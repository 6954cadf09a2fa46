/*
 * Pairs an empty request with a reply holding a list of InvitationTaskProgress entries. The reply
 * is encoded as a UInt16 count followed by each entry's own encoding. Size adds two bytes to the
 * sum of the entry sizes, and Unpack rebuilds the entries one by one in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{

    public class GetInvitationTaskList : IProtoBody
    {
        public GetInvitationTaskList()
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
    /// Reply body whose length depends on its entries plus the count prefix; an empty list encodes
    /// as just two bytes.
    /// </summary>
    public class GetInvitationTaskListOk : IProtoBody
    {
        public List<InvitationTaskProgress> _task_list = new List<InvitationTaskProgress> ();
        public GetInvitationTaskListOk()
        {
        }
        internal override int Size
        {
            get
            {
                int size = 0;
                for (int index = 0; index < _task_list.Count; index++)
                {
                    size += _task_list[index].Size;
                }
                size += 2;
                return size;
            }
        }
        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16((ushort)_task_list.Count);
            for (int index = 0; index < _task_list.Count; index++)
            {
                _task_list[index].Pack(ps);
            }
        }
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                // The count read here bounds the loop. Each new entry is appended only after it
                // unpacks, and the first entry that fails ends the call with false.
                ushort _task_list_size = ps.ReadUInt16();
                for (int index = 0; index < _task_list_size; index++)
                {
                    var tmp_Task_list = new InvitationTaskProgress ();
                    if (!tmp_Task_list.Unpack(ps))
                    {
                        return false;
                    }
                    _task_list.Add(tmp_Task_list);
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
