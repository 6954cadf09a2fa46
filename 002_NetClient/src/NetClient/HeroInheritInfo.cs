/*
 * Serializes a hero record in HeroInfo's field order without the equip list, with numeric fields
 * interleaved with four UTF-8 strings. Size mirrors Pack field by field, and with every string
 * null it comes to 18 bytes. HeroInheritOk embeds two of these back to back, so the second record
 * starts right where this Unpack stops reading.
 */
using System.Text;

namespace NetClient
{
	public class HeroInheritInfo : IProtoBody
	{
		public ushort _hero_id;
		public byte _level;
		public byte _star;
		public byte _rank;
		public uint _exp;
		public string _runes;
		public ushort _soul_id;
		public byte _breach_lv;
		public string _train_save_attr;
		public string _train_temp_attr;
		public string _skills_level;
		public ushort _weapon_level;

		public HeroInheritInfo()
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
				// Size adds one byte per string even when the string is null, so a _runes of "xyz"
				// adds 4 bytes in total.
				size += 1; // _runes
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
				// Strings are read in the same positions Pack writes them; _soul_id follows _runes
				// directly because this record has no equip list.
				_runes = ps.ReadUtf8StringZ();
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
