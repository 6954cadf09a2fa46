/*
 * Serializes a full hero record, made of fixed numeric fields, four UTF-8 strings and a
 * ushort-prefixed list of EquipSlotInfo, written and read in one fixed order. Size mirrors Pack
 * field by field; with every string null and no equips it comes to 20 bytes. Unpack returns false
 * on a truncated stream or on a failing equip slot, and the fields already read stay in place.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
	public class HeroInfo : IProtoBody
	{
		public ushort _hero_id;
		public byte _level;
		public byte _star;
		public byte _rank;
		public uint _exp;
		public string _runes;
		public List<EquipSlotInfo> _equips = new List<EquipSlotInfo>();
		public ushort _soul_id;
		public byte _breach_lv;
		public string _train_save_attr;
		public string _train_temp_attr;
		public string _skills_level;
		public ushort _weapon_level;

		public HeroInfo()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _hero_id
				size += 1; // _level
				size += 1; // _star
				size += 1; // _rank
				size += 4; // _exp
				if (_runes != null)
				{
					size += Encoding.UTF8.GetByteCount(_runes);
				}
				// Each string costs its UTF-8 byte count plus one byte, so _runes = "12" adds 3
				// and a null _runes adds 1.
				size += 1; // _runes
				foreach( var e in _equips )
 					size += e.Size; // _equips
				size += 2; // _equips.Count
				size += 2; // _soul_id
				size += 1; // _breach_lv
				if (_train_save_attr != null)
				{
					size += Encoding.UTF8.GetByteCount(_train_save_attr);
				}
				size += 1; // _train_save_attr
				if (_train_temp_attr != null)
				{
					size += Encoding.UTF8.GetByteCount(_train_temp_attr);
				}
				size += 1; // _train_temp_attr
				if (_skills_level != null)
				{
					size += Encoding.UTF8.GetByteCount(_skills_level);
				}
				size += 1; // _skills_level
				size += 2; // _weapon_level
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_hero_id);
			ps.WriteByte(_level);
			ps.WriteByte(_star);
			ps.WriteByte(_rank);
			ps.WriteUInt32(_exp);
			ps.WriteUtf8StringZ(_runes);
			// The equip count goes out before the slots so that Unpack knows how many
			// EquipSlotInfo bodies to read before _soul_id.
			ps.WriteUInt16((ushort)_equips.Count);
			for (int i0 = 0; i0 < _equips.Count; ++i0)
			{
				_equips[i0].Pack(ps);
			}
			ps.WriteUInt16(_soul_id);
			ps.WriteByte(_breach_lv);
			ps.WriteUtf8StringZ(_train_save_attr);
			ps.WriteUtf8StringZ(_train_temp_attr);
			ps.WriteUtf8StringZ(_skills_level);
			ps.WriteUInt16(_weapon_level);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_hero_id = ps.ReadUInt16();
				_level = ps.ReadByte();
				_star = ps.ReadByte();
				_rank = ps.ReadByte();
				_exp = ps.ReadUInt32();
				_runes = ps.ReadUtf8StringZ();
				ushort count0 = ps.ReadUInt16();
				// Slots are appended to _equips without clearing it. The loop must finish before
				// _soul_id is read, because the fields that follow sit after the last slot.
				for (int i0 = 0; i0 < count0; ++i0)
				{
					EquipSlotInfo equipSlot = new EquipSlotInfo();
					if (!equipSlot.Unpack(ps))
					{
						return false;
					}
					_equips.Add(equipSlot);
				}
				_soul_id = ps.ReadUInt16();
				_breach_lv = ps.ReadByte();
				_train_save_attr = ps.ReadUtf8StringZ();
				_train_temp_attr = ps.ReadUtf8StringZ();
				_skills_level = ps.ReadUtf8StringZ();
				_weapon_level = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
