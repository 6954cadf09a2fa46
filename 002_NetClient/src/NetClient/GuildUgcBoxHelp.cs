/*
 * Serializes a help record whose only variable-length field is _name, a UTF-8 string placed
 * between the two ids and _box_id. Every other field has a fixed width, so the body is 20 bytes
 * plus the name's UTF-8 length plus one.
 */
using System.Text;

namespace NetClient
{
	public class GuildUgcBoxHelp : IProtoBody
	{
		public uint _help_id;
		public uint _player_id;
		public string _name;
		public ushort _box_id;
		public uint _seconds_left;
		public byte _help_times;
		public byte _my_help_times;
		public uint _help_ts;

		public GuildUgcBoxHelp()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 4; // _help_id
				size += 4; // _player_id
				if (_name != null)
				{
					// GetByteCount measures encoded bytes, not characters: a name "Ann" adds 3,
					// and the byte below brings the field to 4, for a 24-byte body.
					size += Encoding.UTF8.GetByteCount(_name);
				}
				// This byte is counted even when _name is null, so a null name still costs one
				// byte.
				size += 1; // _name
				size += 2; // _box_id
				size += 4; // _seconds_left
				size += 1; // _help_times
				size += 1; // _my_help_times
				size += 4; // _help_ts
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(_help_id);
			ps.WriteUInt32(_player_id);
			ps.WriteUtf8StringZ(_name);
			ps.WriteUInt16(_box_id);
			ps.WriteUInt32(_seconds_left);
			ps.WriteByte(_help_times);
			ps.WriteByte(_my_help_times);
			ps.WriteUInt32(_help_ts);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_help_id = ps.ReadUInt32();
				_player_id = ps.ReadUInt32();
				_name = ps.ReadUtf8StringZ();
				_box_id = ps.ReadUInt16();
				_seconds_left = ps.ReadUInt32();
				_help_times = ps.ReadByte();
				_my_help_times = ps.ReadByte();
				_help_ts = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
