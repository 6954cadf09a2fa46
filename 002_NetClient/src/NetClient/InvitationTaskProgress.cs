/*
 * Carries a task id and two progress counters as three UInt16 values, six bytes in all. Pack and
 * Unpack walk the fields in the same order: task id, gained progress, met progress.
 */
using System;

namespace NetClient
{
	public class InvitationTaskProgress : IProtoBody
    {
		public UInt16 _task_id;
		public UInt16 _gained_progress;
		public UInt16 _met_progress;

        public InvitationTaskProgress()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                size += 6;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt16(_task_id);
            ps.WriteUInt16(_gained_progress);
            ps.WriteUInt16(_met_progress);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _task_id = ps.ReadUInt16();
                _gained_progress = ps.ReadUInt16();
                _met_progress = ps.ReadUInt16();
            } catch (ProtoBodyStream.EosException) {
                // Any field already read before the stream ran out keeps its new value, even
                // though false is returned.
                return false;
            }
            return true;
        }
    };

}
