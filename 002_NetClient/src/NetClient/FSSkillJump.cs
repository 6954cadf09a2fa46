/*
 * Serializes fixed fields, then a count-prefixed list of floats, then a trailing uint timestamp.
 * Pack writes the list's Count as a ushort before the elements, and Unpack reads that count to
 * know how many floats to take before the timestamp.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSSkillJump :IProtoBody
	{
		public ushort _hero_inst_id;
		public byte _jump_id;
		public float _x;
		public float _z;
		public float _rot;
		public List<float> _client_data = new List<float>();
		public uint _timestamp;

		public FSSkillJump()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				// Each float in _client_data adds 4 bytes, so three entries give 12 + 21 = 33.
				length += _client_data.Count * 4; // element of client_data
                // 21 fixed bytes: ushort 2, byte 1, three floats 12, the ushort list count 2 and
                // the uint timestamp 4.
                length += 21;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteByte(_jump_id);
			ps.WriteFloat(_x);
			ps.WriteFloat(_z);
			ps.WriteFloat(_rot);
			ps.WriteUInt16((ushort)_client_data.Count);
			for (int i=0; i<_client_data.Count; ++i)
				ps.WriteFloat(_client_data[i]);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_jump_id = ps.ReadByte();
				_x = ps.ReadFloat();
				_z = ps.ReadFloat();
				_rot = ps.ReadFloat();
				ushort client_data_count = ps.ReadUInt16();
				for (int i=0; i<client_data_count; ++i)
				{
					// Appends to whatever _client_data already holds, because the list is not
					// cleared first.
					_client_data.Add(ps.ReadFloat());
				}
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
