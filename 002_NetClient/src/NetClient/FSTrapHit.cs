/*
 * Serializes fixed fields, then two count-prefixed lists, then a timestamp. The first list holds
 * nested FSTrapHitTarget entries and the second holds raw floats. Each list is written as a ushort
 * Count followed by its elements. Unpack must read the target list completely before it reaches
 * the float count.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
	public class FSTrapHit :IProtoBody
	{
		public uint _skill_inst_id;
		public byte _hit_id;
		public float _rot;
		public byte _hit_idx;
		public List<FSTrapHitTarget> _targets = new List<FSTrapHitTarget>();
		public List<float> _client_data = new List<float>();
		public uint _timestamp;

		public FSTrapHit()
		{
		}

		internal override int Size
		{
			get
			{
				int length = 0;
				// Each FSTrapHitTarget reports 10 bytes, so two targets and one float give 18 + 20
				// + 4 = 42.
				for (int i = 0; i < _targets.Count; i++) // element of targets
					length += _targets[i].Size;
				length += _client_data.Count * 4; // element of client_data
                // 18 fixed bytes: uint 4, byte 1, float 4, byte 1, two list counts 4, uint 4.
                length += 18;

				return length;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(_skill_inst_id);
			ps.WriteByte(_hit_id);
			ps.WriteFloat(_rot);
			ps.WriteByte(_hit_idx);
			ps.WriteUInt16((ushort)_targets.Count);
			for (int i=0; i<_targets.Count; ++i)
				_targets[i].Pack(ps);
			ps.WriteUInt16((ushort)_client_data.Count);
			for (int i=0; i<_client_data.Count; ++i)
				ps.WriteFloat(_client_data[i]);
			ps.WriteUInt32(_timestamp);
        }

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_skill_inst_id = ps.ReadUInt32();
				_hit_id = ps.ReadByte();
				_rot = ps.ReadFloat();
				_hit_idx = ps.ReadByte();
				ushort targets_count = ps.ReadUInt16();
				for (int i=0; i<targets_count; ++i)
				{
					FSTrapHitTarget var_targets = new FSTrapHitTarget();
					// If a target fails to decode, Unpack returns false at once and skips the
					// float list and timestamp. Targets already added remain in the list.
					if (!var_targets.Unpack(ps))
					{
						return false;
					}
					_targets.Add(var_targets);
				}
				ushort client_data_count = ps.ReadUInt16();
				for (int i=0; i<client_data_count; ++i)
				{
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
