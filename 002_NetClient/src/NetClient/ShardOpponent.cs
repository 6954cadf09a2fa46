/*
 * Describes one opponent entry: a robot flag, id, level, name, icon, power and a heros string.
 * Pack and Unpack use this fixed order, with the two UTF-8 strings placed between numeric fields.
 */
using System.Text;

namespace NetClient
{
	public class ShardOpponent :
		IProtoBody
	{
		public bool _robot;
		public uint _id;
		public ushort _level;
		public string _name;
		public byte _icon;
		public uint _power;
		public string _heros;

		#region Body Members

		internal override int Size
		{
			get
			{
				int size = 0;
				if (_name != null)
				{
					size += Encoding.UTF8.GetByteCount(_name);
				}
				if (_heros != null)
				{
					size += Encoding.UTF8.GetByteCount(_heros);
				}
				// Fourteen covers the fixed fields (1+4+2+1+4 = 12) plus one byte per string
				// beyond its UTF-8 bytes; a name of "Bo" and an empty heros string give 2+0+14 =
				// 16.
				size += 14;
				return size;
			}
		}

		internal override void
		Pack(ProtoBodyStream ps
			)
		{
			ps.WriteBool(_robot);
			ps.WriteUInt32(_id);
			ps.WriteUInt16(_level);
			ps.WriteUtf8StringZ(_name);
			ps.WriteByte(_icon);
			ps.WriteUInt32(_power);
			ps.WriteUtf8StringZ(_heros);
		}

		internal override bool
		Unpack(ProtoBodyStream ps
			)
		{
			try
			{
				_robot = ps.ReadBool();
				_id = ps.ReadUInt32();
				_level = ps.ReadUInt16();
				_name = ps.ReadUtf8StringZ();
				_icon = ps.ReadByte();
				_power = ps.ReadUInt32();
				_heros = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}
