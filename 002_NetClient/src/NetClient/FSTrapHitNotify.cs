/*
 * Serializes ids and a skill instance id, then a count-prefixed list of FSHitResult entries, then
 * a count-prefixed float list, then two uint timestamps. FSHitResult supplies its own Size, Pack
 * and Unpack, so this class only frames that list with its ushort count.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSTrapHitNotify :IProtoBody
	{
		public ushort _hero_inst_id;
		public ushort _anger;
		public uint _skill_inst_id;
		public byte _hit_id;
		public List<FSHitResult> _hit_results = new List<FSHitResult>();
		public List<float> _client_data = new List<float>();
		public uint _timestamp;
		public uint _send_timestamp;

		public FSTrapHitNotify()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				// FSHitResult entries are summed one by one through their own Size.
				for (int i = 0; i < _hit_results.Count; i++) // element of hit_results
					length += _hit_results[i].Size;
				length += _client_data.Count * 4; // element of client_data
                // 21 fixed bytes: two ushorts 4, uint 4, byte 1, two list counts 4, two uints 8.
                length += 21;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_inst_id);
			ps.WriteUInt16(_anger);
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteByte(_hit_id);
			ps.WriteUInt16((ushort)_hit_results.Count);
			for (int i=0; i<_hit_results.Count; ++i)
				_hit_results[i].Pack(ps);
			ps.WriteUInt16((ushort)_client_data.Count);
			for (int i=0; i<_client_data.Count; ++i)
				ps.WriteFloat(_client_data[i]);
			ps.WriteUInt32(_timestamp);
			ps.WriteUInt32(_send_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_inst_id = ps.ReadUInt16();
				_anger = ps.ReadUInt16();
				_skill_inst_id = ps.ReadUInt32();
				_hit_id = ps.ReadByte();
				ushort hit_results_count = ps.ReadUInt16();
				for (int i=0; i<hit_results_count; ++i)
				{
					FSHitResult var_hit_results = new FSHitResult();
					// A false from a nested result ends Unpack with false. Any EosException that
					// escapes FSHitResult.Unpack is caught by the catch below.
					if (!var_hit_results.Unpack(ps))
					{
						return false;
					}
					_hit_results.Add(var_hit_results);
				}
				ushort client_data_count = ps.ReadUInt16();
				for (int i=0; i<client_data_count; ++i)
				{
					_client_data.Add(ps.ReadFloat());
				}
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
