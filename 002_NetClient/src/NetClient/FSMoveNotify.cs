/*
 * Carries a hero's position, rotation, direction and speed with two timestamps as a fixed 30-byte
 * protocol body. Compared with FSMove it drops the drag-back byte and adds _send_timestamp, so the
 * two layouts differ after the first 22 bytes.
 */
namespace NetClient
{
    public class FSMoveNotify : IProtoBody
    {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
        public float _rot;
        public float _dir;
        public float _speed;
        public uint _timestamp;
        public uint _send_timestamp;


        public FSMoveNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 30 = 2 + five 4-byte floats + two 4-byte timestamps.
				size += 30;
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
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

        /// <summary>
        /// Returns false if the stream ends early.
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
            _timestamp = ps.ReadUInt32();
            _send_timestamp = ps.ReadUInt32();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
