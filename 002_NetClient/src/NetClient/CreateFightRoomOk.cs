/*
 * Reply body of a four-byte _room_id and a one-byte _num_player_slots, so every instance is
 * exactly five bytes on the wire.
 */
namespace NetClient
{
	public class CreateFightRoomOk : IProtoBody
    {
        public uint _room_id;
        public byte _num_player_slots;
        
        public CreateFightRoomOk()
        {
        }
        
        internal override int Size
        {
            get
            {
                int size = 0;
                size += 4;
                size += 1;

                return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
            ps.WriteUInt32(_room_id);
            ps.WriteByte(_num_player_slots);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
                _room_id = ps.ReadUInt32();
                // Read second, matching Pack. Swapping the two reads would mix the bytes of the
                // two fields.
                _num_player_slots = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }

            return true;
        }
    }
}
