/*
 * Stores a hero's timestamped position, rotation, direction and speed as a fixed 26-byte protocol
 * body. Here the timestamp follows the instance id and precedes the floats, unlike FSMoveNotify,
 * where it comes after them.
 */
namespace NetClient
{
    public class FSMoveState : IProtoBody
    {
        public ushort _hero_inst_id;
        public uint _timestamp;
        public float _x;
        public float _z;
        public float _rot;
        public float _dir;
        public float _speed;


        public FSMoveState()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				// 26 = 2-byte id + 4-byte timestamp + five 4-byte floats.
				size += 26;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_timestamp);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteFloat(_dir);
			ps.WriteFloat(_speed);
        }

        /// <summary>
        /// Reads in exactly Pack's order, and a short stream yields false.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _timestamp = ps.ReadUInt32();
            _x = ps.ReadFloat();
            _z = ps.ReadFloat();
            _rot = ps.ReadFloat();
            _dir = ps.ReadFloat();
            _speed = ps.ReadFloat();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
