/*
 * Carries a single UInt32 player id, four bytes, written by Pack and read by Unpack, which returns
 * false instead of throwing when the stream raises EosException.
 */
using System;

namespace NetClient
{
	public class LeaveRoomNotifyOthers : IProtoBody
    {
		public UInt32 _player_id;

        public LeaveRoomNotifyOthers()
        {
        }

        override internal int Size
        {
            get {
                int size = 0;
                // The four bytes of the UInt32 id, which is all Pack writes.
                size += 4;
                return size;
            }
        }

        override internal void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_player_id);
        }

        override internal bool Unpack(ProtoBodyStream ps)
        {
            try {
                _player_id = ps.ReadUInt32();
            } catch (ProtoBodyStream.EosException) {
                return false;
            }
            return true;
        }
    };

}
