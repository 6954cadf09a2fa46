using System;
using System.Collections.Generic;

namespace NetClient
{

/// <summary>
/// Two bytes, then two lists, each preceded by its own 16-bit count.
/// </summary>
public class Boss2QueryGameInfoOk : IProtoBody
{
	public byte _times;
	public byte _today_buy_times;
	public List<Boss2Progress> _boss_progresses = new List<Boss2Progress>();
	public List<Boss2LuckyHero> _lucky_heroes = new List<Boss2LuckyHero>();

	public Boss2QueryGameInfoOk()
	{
	}

	/// <summary>
	/// 6 fixed bytes: two counters 2 plus two list counts 2+2. Add 2 per progress and 6 per lucky
	/// hero. Example: 3 progresses and 1 hero give 6+6+6 = 18.
	/// </summary>
	internal override int Size {
		get {
			int size = 0;
			for (int i=0; i<_boss_progresses.Count; ++i) {
				size += _boss_progresses[i].Size;/*code: VectorScanStmt, _boss_progresses*/
			}
			for (int i=0; i<_lucky_heroes.Count; ++i) {
				size += _lucky_heroes[i].Size;/*code: VectorScanStmt, _lucky_heroes*/
			}
			size += 6;/*code: BytePackType, var _times*/
			return size;
		}
	}

	internal override void Pack(ProtoBodyStream ps)
	{
		ps.WriteByte(_times);/*code: UnsignedByteStmt, writer.WriteByte, _times*/
		ps.WriteByte(_today_buy_times);/*code: UnsignedByteStmt, writer.WriteByte, _today_buy_times*/
		ps.WriteUInt16((ushort)_boss_progresses.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _boss_progresses.Count*/
		for (int i=0; i<_boss_progresses.Count; ++i) {
			_boss_progresses[i].Pack(ps);/*code: VectorPackStmt, _boss_progresses[i], writer*/
		}
		// The second count comes only after all progress entries, so list order must match Unpack.
		ps.WriteUInt16((ushort)_lucky_heroes.Count);/*code: UnsignedShortStmt, writer.WriteUInt16, _lucky_heroes.Count*/
		for (int i=0; i<_lucky_heroes.Count; ++i) {
			_lucky_heroes[i].Pack(ps);/*code: VectorPackStmt, _lucky_heroes[i], writer*/
		}
	}

	/// <summary>
	/// Both lists are appended to, not cleared. The first nested failure returns false.
	/// </summary>
	internal override bool Unpack(ProtoBodyStream ps)
	{
		try {
			_times = ps.ReadByte();/*code: UnsignedByteReadStmt, _times,    reader.ReadByte()*/
			_today_buy_times = ps.ReadByte();/*code: UnsignedByteReadStmt, _today_buy_times,    reader.ReadByte()*/
			var _boss_progresses_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _boss_progresses, reader*/
			for (int i=0; i<_boss_progresses_count; ++i) {/*code: VectorUnpackStmt, var _boss_progresses, reader*/
				var _boss_progresses_item = new Boss2Progress();
				if (!_boss_progresses_item.Unpack(ps)) { return false; }
				_boss_progresses.Add(_boss_progresses_item);
			}
			var _lucky_heroes_count = ps.ReadUInt16();/*code: VectorDeclareUnpackStmt, Array, var _lucky_heroes, reader*/
			for (int i=0; i<_lucky_heroes_count; ++i) {/*code: VectorUnpackStmt, var _lucky_heroes, reader*/
				var _lucky_heroes_item = new Boss2LuckyHero();
				if (!_lucky_heroes_item.Unpack(ps)) { return false; }
				_lucky_heroes.Add(_lucky_heroes_item);
			}
		} catch (ProtoBodyStream.EosException) {
			return false;
		}
		return true;
	}

}
} /* NetClient */
