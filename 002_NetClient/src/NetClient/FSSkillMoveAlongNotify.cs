/*
 * Serializes a list of FSPos entries between fixed fields, handing each entry's bytes to
 * FSPos.Pack, FSPos.Unpack and FSPos.Size. On the wire, the list is preceded by its Count written
 * as a ushort.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSSkillMoveAlongNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public float _stop_r;
		public List<FSPos> _poss = new List<FSPos>();
		public float _speed;
		public uint _timestamp;
		public uint _send_timestamp;

		public FSSkillMoveAlongNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				// Summed per element, because each FSPos reports its own byte count through Size.
				for (int i = 0; i < _poss.Count; i++) // element of poss
					length += _poss[i].Size;
                // 20 fixed bytes: ushort 2, float 4, list count 2, float 4 and two uints 8.
                length += 20;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteFloat(_stop_r);
			ps.WriteUInt16((ushort)_poss.Count);
			for (int i=0; i<_poss.Count; ++i)
				_poss[i].Pack(ps);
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
				ushort poss_count = ps.ReadUInt16();
				for (int i=0; i<poss_count; ++i)
				{
					FSPos var_poss = new FSPos();
					// If an FSPos fails to decode, the whole message returns false, and the
					// entries already added stay in _poss.
					if (!var_poss.Unpack(ps))
					{
						return false;
					}
					_poss.Add(var_poss);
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
