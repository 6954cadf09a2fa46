/*
 * Describes a hero moving along a list of FSPos points, with a stop radius, a speed and two
 * timestamps. The point list sits in the middle of the body, after _stop_r and before _speed, as a
 * 2-byte count followed by each FSPos encoding. Every field after the list is therefore read at an
 * offset that depends on the list.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSMoveAlongNotify : IProtoBody
    {
        public ushort _hero_inst_id;
        public float _stop_r;
        public List<FSPos> _poss = new List<FSPos>();
        public float _speed;
        public uint _timestamp;
        public uint _send_timestamp;


        public FSMoveAlongNotify()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
                for (int i = 0; i < _poss.Count; ++i)
                {
					size += _poss[i].Size;
                }
				// 20 covers the 2 + 4 bytes before the list, the 2-byte count, and the 4 + 4 + 4
				// bytes after it, and each FSPos adds its own Size.
				size += 20;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_stop_r);
			ps.WriteUInt16((ushort)_poss.Count);
			for (int i = 0; i < _poss.Count; ++i)
			{
			_poss[i].Pack(ps);
			}
			ps.WriteFloat(_speed);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _stop_r = ps.ReadFloat();
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				var x = new FSPos();
				if (!x.Unpack(ps))
				{
				return false;
                }
				_poss.Add(x);
				}
			}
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
