/*
 * Reply body made of a ushort _rank, a UTF-8 _runes string and a nested CostItemBatch, in that
 * order. Size counts the string's encoded bytes plus one extra byte, which is all a null _runes
 * costs; Unpack returns false if the batch fails to unpack.
 */
using System.Text;

namespace NetClient
{
	public class HeroAddRuneOnekeyOk : IProtoBody
	{
		public ushort _rank;
		public string _runes;
		public CostItemBatch _cost = new CostItemBatch();

		public HeroAddRuneOnekeyOk()
		{
		}

		internal override int Size
		{
			get
			{
				int size = 0;
				size += 2; // _rank
				if (_runes != null)
				{
					size += Encoding.UTF8.GetByteCount(_runes);
				}
				size += 1; // _runes
				size += _cost.Size; // _cost
				return size;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(_rank);
			ps.WriteUtf8StringZ(_runes);
			_cost.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				_rank = ps.ReadUInt16();
				_runes = ps.ReadUtf8StringZ();
				if (!_cost.Unpack(ps))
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
