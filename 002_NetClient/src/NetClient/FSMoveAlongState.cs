/*
 * Holds a hero's path state: instance id, timestamp, a list of FSPos points and a speed. It uses
 * the same count-then-elements list encoding as FSMoveAlongNotify. However, its field order
 * differs and it has no stop radius or send timestamp, so neither body can be decoded as the
 * other.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSMoveAlongState : IProtoBody
    {
        public ushort _hero_inst_id;
        public uint _timestamp;
        public List<FSPos> _poss = new List<FSPos>();
        public float _speed;


        public FSMoveAlongState()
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
				// 12 = 2 + 4 + 2-byte count + 4, plus the Size of each FSPos.
				size += 12;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt16((ushort)_poss.Count);
			for (int i = 0; i < _poss.Count; ++i)
			{
			_poss[i].Pack(ps);
			}
			ps.WriteFloat(_speed);
        }

        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _hero_inst_id = ps.ReadUInt16();
            _timestamp = ps.ReadUInt32();
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				var x = new FSPos();
				// A point that fails to decode ends the read with false before _speed is read.
				if (!x.Unpack(ps))
				{
				return false;
                }
				_poss.Add(x);
				}
			}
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
