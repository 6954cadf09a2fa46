/*
 * Describes the outcome of one hit on a target hero as a variable-length protocol body. The fields
 * cover position and direction floats, damage and shield figures, the anger change, several id
 * lists, control and body-state data, leech, reflect, changes to the caster, and a dead flag.
 * Every list goes on the wire as a 2-byte count followed by its elements, so Size adds each list's
 * element bytes to a fixed part. Pack and Unpack must visit fields and lists in the same order. If
 * they swap two adjacent lists, the reader takes the wrong count and misaligns everything after
 * it.
 */
using System;
using System.Collections.Generic;

namespace NetClient
{
    public class FSHitResult : IProtoBody
    {
        public ushort _target_hero_inst_id;
        public float _hit_x;
        public float _hit_z;
        public float _hit_vector_x;
        public float _hit_vector_z;
        public int _hurt;
        public byte _hurt_flag;
        public int _shield_phy_hurt;
        public int _shield_mag_hurt;
        public short _add_anger;
        /// <summary>
        /// All id lists are created empty with the instance, so a freshly built result packs each
        /// one as a bare zero count.
        /// </summary>
        public List<ushort> _buff_ids = new List<ushort>();
        public List<ushort> _dot_ids = new List<ushort>();
        public List<ushort> _shields_ids = new List<ushort>();
        public List<byte> _shield_explosion_inst_ids = new List<byte>(); // 被消耗的护盾的inst_id
        public List<ushort> _mark_ids = new List<ushort>();
        public List<ushort> _remove_buff_ids = new List<ushort>();
        public byte _remove_dot_flag; // 删除所有dot
        public ushort _super_armor;
        public bool _shield_super_armor;
        public byte _add_control_type;
        public uint _add_control_duration;
        public byte _body_state_type;
        public uint _body_state_left;
        public byte _hit_stop_id;
        public int _leech;
        public int _reflect;
        public List<ushort> _caster_buff_ids = new List<ushort>();
        public List<ushort> _caster_dot_ids = new List<ushort>();
        public List<ushort> _caster_shields_ids = new List<ushort>();
        public short _caster_add_anger;
        public byte _dead_flag;


        public FSHitResult()
        {
        }

        internal override int Size
        {
            get
            {
				var size = 0;
				size += _buff_ids.Count * 2;
				size += _dot_ids.Count * 2;
				size += _shields_ids.Count * 2;
				// _shield_explosion_inst_ids holds bytes, so it adds one byte per entry where the
				// other lists add two.
				size += _shield_explosion_inst_ids.Count;
				size += _mark_ids.Count * 2;
				size += _remove_buff_ids.Count * 2;
				size += _caster_buff_ids.Count * 2;
				size += _caster_dot_ids.Count * 2;
				size += _caster_shields_ids.Count * 2;
				// 77 covers the fixed fields plus nine 2-byte list counts (18 bytes). For example,
				// two buff ids and one shield explosion id give 77 + 2*2 + 1 = 82.
				size += 77;
				return size;
            }
        }

        internal override void Pack(ProtoBodyStream ps)
        {
			ps.WriteUInt16(_target_hero_inst_id);
			ps.WriteFloat(_hit_x);
			ps.WriteFloat(_hit_z);
			ps.WriteFloat(_hit_vector_x);
			ps.WriteFloat(_hit_vector_z);
			ps.WriteInt32(_hurt);
			ps.WriteByte(_hurt_flag);
			ps.WriteInt32(_shield_phy_hurt);
			ps.WriteInt32(_shield_mag_hurt);
			ps.WriteInt16(_add_anger);
			// The count precedes the elements so that Unpack knows how many to read, and an empty
			// list writes only the two-byte zero.
			ps.WriteUInt16((ushort)_buff_ids.Count);
			for (int i = 0; i < _buff_ids.Count; ++i)
			{
			ps.WriteUInt16(_buff_ids[i]);
			}
			ps.WriteUInt16((ushort)_dot_ids.Count);
			for (int i = 0; i < _dot_ids.Count; ++i)
			{
			ps.WriteUInt16(_dot_ids[i]);
			}
			ps.WriteUInt16((ushort)_shields_ids.Count);
			for (int i = 0; i < _shields_ids.Count; ++i)
			{
			ps.WriteUInt16(_shields_ids[i]);
			}
			ps.WriteUInt16((ushort)_shield_explosion_inst_ids.Count);
			for (int i = 0; i < _shield_explosion_inst_ids.Count; ++i)
			{
			ps.WriteByte(_shield_explosion_inst_ids[i]);
			}
			ps.WriteUInt16((ushort)_mark_ids.Count);
			for (int i = 0; i < _mark_ids.Count; ++i)
			{
			ps.WriteUInt16(_mark_ids[i]);
			}
			ps.WriteUInt16((ushort)_remove_buff_ids.Count);
			for (int i = 0; i < _remove_buff_ids.Count; ++i)
			{
			ps.WriteUInt16(_remove_buff_ids[i]);
			}
			ps.WriteByte(_remove_dot_flag);
			ps.WriteUInt16(_super_armor);
			ps.WriteBool(_shield_super_armor);
			ps.WriteByte(_add_control_type);
			ps.WriteUInt32(_add_control_duration);
			ps.WriteByte(_body_state_type);
			ps.WriteUInt32(_body_state_left);
			ps.WriteByte(_hit_stop_id);
			ps.WriteInt32(_leech);
			ps.WriteInt32(_reflect);
			ps.WriteUInt16((ushort)_caster_buff_ids.Count);
			for (int i = 0; i < _caster_buff_ids.Count; ++i)
			{
			ps.WriteUInt16(_caster_buff_ids[i]);
			}
			ps.WriteUInt16((ushort)_caster_dot_ids.Count);
			for (int i = 0; i < _caster_dot_ids.Count; ++i)
			{
			ps.WriteUInt16(_caster_dot_ids[i]);
			}
			ps.WriteUInt16((ushort)_caster_shields_ids.Count);
			for (int i = 0; i < _caster_shields_ids.Count; ++i)
			{
			ps.WriteUInt16(_caster_shields_ids[i]);
			}
			ps.WriteInt16(_caster_add_anger);
			ps.WriteByte(_dead_flag);
        }

        /// <summary>
        /// Lists are appended to, not cleared, so the decoded contents mirror the stream only when
        /// Unpack runs on a new instance.
        /// </summary>
        internal override bool Unpack(ProtoBodyStream ps)
        {
            try
            {
            _target_hero_inst_id = ps.ReadUInt16();
            _hit_x = ps.ReadFloat();
            _hit_z = ps.ReadFloat();
            _hit_vector_x = ps.ReadFloat();
            _hit_vector_z = ps.ReadFloat();
            _hurt = ps.ReadInt32();
            _hurt_flag = ps.ReadByte();
            _shield_phy_hurt = ps.ReadInt32();
            _shield_mag_hurt = ps.ReadInt32();
            _add_anger = ps.ReadInt16();
			{
				// len is the ushort count written by Pack, and a count of zero skips the loop and
				// leaves the list as it was.
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_buff_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_dot_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_shields_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				// Reads single bytes here, matching the WriteByte calls that Pack uses for this
				// list.
				_shield_explosion_inst_ids.Add(ps.ReadByte());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_mark_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_remove_buff_ids.Add(ps.ReadUInt16());
				}
			}
            _remove_dot_flag = ps.ReadByte();
            _super_armor = ps.ReadUInt16();
            _shield_super_armor = ps.ReadBool();
            _add_control_type = ps.ReadByte();
            _add_control_duration = ps.ReadUInt32();
            _body_state_type = ps.ReadByte();
            _body_state_left = ps.ReadUInt32();
            _hit_stop_id = ps.ReadByte();
            _leech = ps.ReadInt32();
            _reflect = ps.ReadInt32();
			{
				// The caster lists come after _reflect in the stream, the same place where Pack
				// writes them.
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_caster_buff_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_caster_dot_ids.Add(ps.ReadUInt16());
				}
			}
			{
				var len = ps.ReadUInt16();
				for (int i = 0; i < len; ++i)
				{
				_caster_shields_ids.Add(ps.ReadUInt16());
				}
			}
            _caster_add_anger = ps.ReadInt16();
            _dead_flag = ps.ReadByte();
            }
            catch (ProtoBodyStream.EosException)
            {
                return false;
            }
            return true;
        }
    }
}
