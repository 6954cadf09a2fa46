/*
 * Serializes the same leading fields as HeroInfo, in the same order, and adds a ushort-prefixed
 * list of StarSoul2 after _weapon_level. Size follows Pack field by field; with null strings and
 * both lists empty it totals 22 bytes, two more than HeroInfo because of the second count. Unpack
 * returns false on a truncated stream or when any nested equip slot or star soul fails, and it
 * keeps the fields already read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NetClient
{
	public class HeroInfo4 : IProtoBody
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
		public List<StarSoul2> _star_soul_set = new List<StarSoul2>();

		public HeroInfo4()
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
				// A string field costs its UTF-8 bytes plus one, so null adds 1 and "ab" adds 3.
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
				foreach( var e in _star_soul_set )
 					size += e.Size; // _star_soul_set
				// The star soul count is two bytes even when the set is empty, so two star souls
				// of Size s each make this part add 2 + 2s.
				size += 2; // _star_soul_set.Count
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
			// _star_soul_set is written last, after every field HeroInfo has. HeroInfo's Unpack
			// run on this body would read the same fields and leave the star soul bytes unread.
			ps.WriteUInt16((ushort)_star_soul_set.Count);
			for (int i0 = 0; i0 < _star_soul_set.Count; ++i0)
			{
				_star_soul_set[i0].Pack(ps);
			}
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
				// count1 is read only after the equip loop and the fixed fields. Star souls are
				// appended to the existing list, so unpacking into a used instance keeps the old
				// entries.
				ushort count1 = ps.ReadUInt16();
				for (int i0 = 0; i0 < count1; ++i0)
				{
					StarSoul2 starSoul = new StarSoul2();
					if (!starSoul.Unpack(ps))
					{
						return false;
					}
					_star_soul_set.Add(starSoul);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
