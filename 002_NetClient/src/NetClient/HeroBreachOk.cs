/*
 * Reply body made of a byte _breach_level, a bool _cost_equip, a uint _cost_inst_id and a
 * GainItemBatch, for 6 bytes plus the batch's Size.
 */
namespace NetClient
{
	public class HeroBreachOk : IProtoBody
	{
		public byte _breach_level;
		public bool _cost_equip;
		public uint _cost_inst_id;
		public GainItemBatch _gain = new GainItemBatch();

		public HeroBreachOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 1; // _breach_level
				// Size counts the bool as one byte, so WriteBool has to emit exactly one byte for
				// Size to agree with Pack.
				size += 1; // _cost_equip
				size += 4; // _cost_inst_id
				size += _gain.Size; // _gain
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(_breach_level);
			ps.WriteBool(_cost_equip);
			ps.WriteUInt32(_cost_inst_id);
			_gain.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_breach_level = ps.ReadByte();
				_cost_equip = ps.ReadBool();
				_cost_inst_id = ps.ReadUInt32();
				if (!_gain.Unpack(ps))
				{
					return false;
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
