/*
 * Encodes one hero movement sample as a fixed 27-byte protocol body: position, rotation,
 * direction, speed, a drag-back sequence byte and a timestamp. Pack and Unpack use the same field
 * order, and Size must match it.
 */
namespace NetClient
{
    public class FSMove : IProtoBody
    {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
        public float _rot;
        public float _dir;
        public float _speed;
        public byte _drag_back_sn;
        public uint _timestamp;


        public FSMove()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 27 = 2 + five 4-byte floats + 1 + 4.
				size += 27;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteFloat(_dir);
			ps.WriteFloat(_speed);
			ps.WriteByte(_drag_back_sn);
			ps.WriteUInt32(_timestamp);
        }

        /// <summary>
        /// Returns false if the stream ends before _timestamp is read, and earlier fields keep
        /// their new values.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _dir = ps.ReadFloat();
            _speed = ps.ReadFloat();
            _drag_back_sn = ps.ReadByte();
            _timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
