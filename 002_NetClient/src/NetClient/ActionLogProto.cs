/*
 * Defines the bodies of network messages for a binary protocol. Each class derives from IProtoBody
 * and overrides three members that must stay in step. Size predicts the encoded byte count, Pack
 * writes the fields to a ProtoBodyStream in declaration order, and Unpack reads them back in
 * exactly that order. A list goes out as a 16-bit count followed by its elements, a string through
 * the stream's zero-terminated UTF-8 writer, and a nested body through its own Pack and Unpack.
 * Unpack returns false when a nested body fails or when the stream throws EosException because it
 * ran out of data.
 */
using System;
using System.Collections.Generic;
namespace NetClient
{
	/// <summary>
	/// Body carrying the outcome of a custom pass: win flag, star byte, a record string, a list of
	/// nested cheat-check bodies and a list of 32-bit store house ids.
	/// </summary>
	public class CustomPassResult4 : IProtoBody
	{
		public bool   _win;
		public byte  _star;
		public string _record;
		public List<FightDataCheatCheck> _fight_data_check = new List<FightDataCheatCheck>();
		public List<uint>  _store_house_ids = new List<uint>();
		/// <summary>
		/// The constant 7 is one byte each for _win and _star, one for the string terminator, and
		/// two bytes for each of the two list counts. For example, with _record "ab", no cheat
		/// checks and three store ids the result is 2 + 0 + 12 + 7 = 21.
		/// </summary>
		internal override int Size
		{
			get
			{
				int s = 0;
				// Counts encoded UTF-8 bytes, not characters, so non-ASCII text adds more than one
				// byte per character. A null _record adds nothing here and is sized as the
				// terminator alone.
				if(this._record != null) s += System.Text.Encoding.UTF8.GetByteCount(this._record);
				for (int i0=0; i0<this._fight_data_check.Count; i0++) s += this._fight_data_check[i0].Size;
				// Each store house id is a fixed 4-byte UInt32, so the list costs four bytes per
				// entry plus its 2-byte count.
				s += this._store_house_ids.Count * 4;
				s += 7;
				return s;
			}
		}

		/// <summary>
		/// The write order here is the wire layout. Reordering or adding a field requires the same
		/// change in Unpack and Size, or the reader will misalign every following field.
		/// </summary>
		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteBool(this._win);
			ps.WriteByte(this._star);
			ps.WriteUtf8StringZ(this._record);
			// The count is narrowed to 16 bits, so the list must hold at most 65535 entries for
			// the prefix to match the number of elements written after it.
			ps.WriteUInt16((ushort)this._fight_data_check.Count);
			for (int i0=0; i0<this._fight_data_check.Count; i0++)
				this._fight_data_check[i0].Pack(ps);
			ps.WriteUInt16((ushort)this._store_house_ids.Count);
			for (int i0=0; i0<this._store_house_ids.Count; i0++)
				ps.WriteUInt32(this._store_house_ids[i0]);
		}

		/// <summary>
		/// Reads fields in Pack's order. On any failure it returns false with the fields read so
		/// far already assigned, so the caller should discard the instance instead of using it.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._win = ps.ReadBool();
				this._star = ps.ReadByte();
				this._record = ps.ReadUtf8StringZ();
				// The count read here bounds the loop; each element is decoded into a new instance
				// before being added.
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					FightDataCheatCheck t = new FightDataCheatCheck();
					// A nested failure aborts at once. Entries decoded before it stay in the list,
					// and nothing after it is read.
					if (!t.Unpack(ps)) return false;
					// Entries are appended to whatever the list already holds, so a freshly
					// constructed instance ends up with exactly the entries on the wire.
					this._fight_data_check.Add(t);
				}
				ushort cnt1 = ps.ReadUInt16();
				for (int i1=0; i1<cnt1; i1++)
				{
					this._store_house_ids.Add(ps.ReadUInt32());
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply body for a custom pass result: the star byte followed by three reward batches in a
	/// fixed order.
	/// </summary>
	public class CustomPassResultOk : IProtoBody
	{
		public byte _star;
		/// <summary>
		/// The reward batches are created up front so Unpack can fill them in place and Size and
		/// Pack never meet a null.
		/// </summary>
		public GainItemBatch _spawns_reward = new GainItemBatch();
		public GainItemBatch _bosses_reward = new GainItemBatch();
		public GainItemBatch _extra_reward = new GainItemBatch();
		/// <summary>
		/// Only _star is fixed-size here, hence the constant 1. The three batches report their own
		/// lengths.
		/// </summary>
		internal override int Size
		{
			get
			{
				int s = 0;
				s += this._spawns_reward.Size;
				s += this._bosses_reward.Size;
				s += this._extra_reward.Size;
				s += 1;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(this._star);
			this._spawns_reward.Pack(ps);
			this._bosses_reward.Pack(ps);
			this._extra_reward.Pack(ps);
		}

		/// <summary>
		/// The batches are decoded strictly in field order. If one fails, the ones after it keep
		/// their initial empty state.
		/// </summary>
		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._star = ps.ReadByte();
				if (!this._spawns_reward.Unpack(ps)) return false;
				if (!this._bosses_reward.Unpack(ps)) return false;
				if (!this._extra_reward.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request naming a reward by a 16-bit chapter id and a one-byte node index, for a fixed 3-byte
	/// body.
	/// </summary>
	public class CustomPassReward : IProtoBody
	{
		public ushort  _chapter_id;
		public byte  _node_index;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 3;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._chapter_id);
			ps.WriteByte(this._node_index);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._chapter_id = ps.ReadUInt16();
				this._node_index = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Body holding a single 32-bit star value, always 4 bytes on the wire.
	/// </summary>
	public class CustomPassStarReward : IProtoBody
	{
		public uint  _star;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 4;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(this._star);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._star = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply wrapping one reward batch; its size is exactly that batch's size, with no prefix of
	/// its own.
	/// </summary>
	public class CustomPassStarRewardOk : IProtoBody
	{
		public GainItemBatch _reward = new GainItemBatch();
		internal override int Size
		{
			get
			{
				int s = 0;
				s += this._reward.Size;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			this._reward.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				if (!this._reward.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request pairing a 16-bit custom pass id with a one-byte repeat count, 3 bytes in total.
	/// </summary>
	public class CustomPassSweep : IProtoBody
	{
		public ushort  _custom_pass_id;
		public byte  _times;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 3;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._custom_pass_id);
			ps.WriteByte(this._times);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._custom_pass_id = ps.ReadUInt16();
				this._times = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Reply holding two independent lists of reward batches, each written with its own 16-bit
	/// count.
	/// </summary>
	public class CustomPassSweepOk : IProtoBody
	{
		public List<GainItemBatch> _rewards = new List<GainItemBatch>();
		public List<GainItemBatch> _flop_reward = new List<GainItemBatch>();
		/// <summary>
		/// The constant 4 covers the two count prefixes. For example, two reward batches of 10
		/// bytes each and an empty flop list give 20 + 0 + 4 = 24.
		/// </summary>
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._rewards.Count; i0++) s += this._rewards[i0].Size;
				for (int i1=0; i1<this._flop_reward.Count; i1++) s += this._flop_reward[i1].Size;
				s += 4;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			// Both lists are written back to back, so the reader depends on the first count to
			// know where the second list begins.
			ps.WriteUInt16((ushort)this._rewards.Count);
			for (int i0=0; i0<this._rewards.Count; i0++)
				this._rewards[i0].Pack(ps);
			ps.WriteUInt16((ushort)this._flop_reward.Count);
			for (int i1=0; i1<this._flop_reward.Count; i1++)
				this._flop_reward[i1].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					GainItemBatch t = new GainItemBatch();
					if (!t.Unpack(ps)) return false;
					this._rewards.Add(t);
				}
				// The second count is only read after every element of the first list has been
				// consumed.
				ushort cnt1 = ps.ReadUInt16();
				for (int i1=0; i1<cnt1; i1++)
				{
					GainItemBatch t = new GainItemBatch();
					if (!t.Unpack(ps)) return false;
					this._flop_reward.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Entry pairing a one-byte type id with a zero-terminated UTF-8 info string.
	/// </summary>
	public class DailyPlayChallengeInfo : IProtoBody
	{
		public byte _type_id;
		public string _info;
		internal override int Size
		{
			get
			{
				// The constant 2 is the type byte plus the string terminator, so a null or empty
				// _info yields a size of 2.
				int s = 0;
				if(this._info != null) s += System.Text.Encoding.UTF8.GetByteCount(this._info);
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(this._type_id);
			ps.WriteUtf8StringZ(this._info);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._type_id = ps.ReadByte();
				this._info = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Request with no fields. Size is 0, Pack writes nothing and Unpack succeeds without reading,
	/// so the message type alone carries the meaning.
	/// </summary>
	public class DailyPlayChallengeQuery : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply carrying a counted list of challenge info entries.
	/// </summary>
	public class DailyPlayChallengeQueryOk : IProtoBody
	{
		public List<DailyPlayChallengeInfo> _challenge_info = new List<DailyPlayChallengeInfo>();
		internal override int Size
		{
			get
			{
				int s = 0;
				// Each entry contributes its own variable length, because its info string is sized
				// by its UTF-8 bytes.
				for (int i0=0; i0<this._challenge_info.Count; i0++) s += this._challenge_info[i0].Size;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)this._challenge_info.Count);
			for (int i0=0; i0<this._challenge_info.Count; i0++)
				this._challenge_info[i0].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					DailyPlayChallengeInfo t = new DailyPlayChallengeInfo();
					if (!t.Unpack(ps)) return false;
					this._challenge_info.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request carrying a mail id as a zero-terminated UTF-8 string. Size is the string's UTF-8
	/// byte count plus one for the terminator.
	/// </summary>
	public class DeleteMail : IProtoBody
	{
		public string _mail_id;
		internal override int Size
		{
			get
			{
				int s = 0;
				if(this._mail_id != null) s += System.Text.Encoding.UTF8.GetByteCount(this._mail_id);
				s += 1;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUtf8StringZ(this._mail_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._mail_id = ps.ReadUtf8StringZ();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Request with three one-byte fields: a type byte, a repeat count and a free flag. The bool
	/// occupies one byte, which the constant 3 reflects.
	/// </summary>
	public class DrawHero : IProtoBody
	{
		public byte  _etype;
		public byte  _times;
		public bool   _free;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 3;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(this._etype);
			ps.WriteByte(this._times);
			ps.WriteBool(this._free);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._etype = ps.ReadByte();
				this._times = ps.ReadByte();
				this._free = ps.ReadBool();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply listing the original reward items followed by one final reward batch.
	/// </summary>
	public class DrawHeroOk : IProtoBody
	{
		public List<OtherItem2> _original_rewards = new List<OtherItem2>();
		public GainItemBatch _final_rewards = new GainItemBatch();
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._original_rewards.Count; i0++) s += this._original_rewards[i0].Size;
				s += this._final_rewards.Size;
				// Only the 2-byte count of _original_rewards is fixed; both the items and the
				// batch add their own sizes.
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)this._original_rewards.Count);
			for (int i0=0; i0<this._original_rewards.Count; i0++)
				this._original_rewards[i0].Pack(ps);
			// The batch follows the list directly, with no prefix of its own, so its position
			// depends entirely on the list count being correct.
			this._final_rewards.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					OtherItem2 t = new OtherItem2();
					if (!t.Unpack(ps)) return false;
					this._original_rewards.Add(t);
				}
				// The batch is read only after every listed item has decoded successfully.
				if (!this._final_rewards.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request carrying a single 32-bit box id, 4 bytes in total.
	/// </summary>
	public class DrawHeroSoulBox : IProtoBody
	{
		public uint  _box_id;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 4;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(this._box_id);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._box_id = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request carrying a 32-bit box id followed by a one-byte index, 5 bytes in total.
	/// </summary>
	public class DrawHeroSoulBoxDouble : IProtoBody
	{
		public uint  _box_id;
		public byte  _double_idx;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 5;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(this._box_id);
			ps.WriteByte(this._double_idx);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._box_id = ps.ReadUInt32();
				this._double_idx = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Reply holding a single original reward item and a final batch, neither with a count prefix,
	/// so Size is just their two sizes added together.
	/// </summary>
	public class DrawHeroSoulBoxDoubleOk : IProtoBody
	{
		public OtherItem2 _original_rewards = new OtherItem2();
		public GainItemBatch _final_rewards = new GainItemBatch();
		internal override int Size
		{
			get
			{
				int s = 0;
				s += this._original_rewards.Size;
				s += this._final_rewards.Size;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			// The single item is written before the batch; Unpack decodes them in the same order.
			this._original_rewards.Pack(ps);
			this._final_rewards.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				if (!this._original_rewards.Unpack(ps)) return false;
				if (!this._final_rewards.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	public class DrawHeroSoulBoxOk : IProtoBody
	{
		public List<OtherItem2> _original_rewards = new List<OtherItem2>();
		public GainItemBatch _final_rewards = new GainItemBatch();
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._original_rewards.Count; i0++) s += this._original_rewards[i0].Size;
				s += this._final_rewards.Size;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)this._original_rewards.Count);
			for (int i0=0; i0<this._original_rewards.Count; i0++)
				this._original_rewards[i0].Pack(ps);
			this._final_rewards.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					OtherItem2 t = new OtherItem2();
					if (!t.Unpack(ps)) return false;
					this._original_rewards.Add(t);
				}
				if (!this._final_rewards.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless query. Its encoding is empty, and Unpack reports success without touching the
	/// stream.
	/// </summary>
	public class DrawHeroSoulQuery : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply describing a box: three 32-bit price and id fields, a list of 32-bit double prices, a
	/// one-byte requirement, a list of items and a trailing 32-bit value.
	/// </summary>
	public class DrawHeroSoulQueryOk : IProtoBody
	{
		public uint  _box_id;
		public uint  _fake_price;
		public uint  _true_price;
		public List<uint> _double_price = new List<uint>();
		public byte  _vip_require;
		public List<OtherItem2> _soul_list = new List<OtherItem2>();
		public uint  _cd;
		internal override int Size
		{
			get
			{
				// The constant 21 is 4 + 4 + 4 for the three leading UInt32 fields, 2 for the
				// price count, 1 for _vip_require, 2 for the soul list count and 4 for _cd. For
				// example, two double prices and no souls give 8 + 0 + 21 = 29.
				int s = 0;
				s += this._double_price.Count * 4;
				for (int i0=0; i0<this._soul_list.Count; i0++) s += this._soul_list[i0].Size;
				s += 21;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(this._box_id);
			ps.WriteUInt32(this._fake_price);
			ps.WriteUInt32(this._true_price);
			// The double price list sits between fixed fields, so its count must be exact for
			// _vip_require and everything after it to be read at the right offsets.
			ps.WriteUInt16((ushort)this._double_price.Count);
			for (int i0=0; i0<this._double_price.Count; i0++)
				ps.WriteUInt32(this._double_price[i0]);
			ps.WriteByte(this._vip_require);
			ps.WriteUInt16((ushort)this._soul_list.Count);
			for (int i0=0; i0<this._soul_list.Count; i0++)
				this._soul_list[i0].Pack(ps);
			// _cd is written last, after the variable-length soul list, so the reader reaches it
			// only once every item has decoded.
			ps.WriteUInt32(this._cd);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._box_id = ps.ReadUInt32();
				this._fake_price = ps.ReadUInt32();
				this._true_price = ps.ReadUInt32();
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					this._double_price.Add(ps.ReadUInt32());
				}
				this._vip_require = ps.ReadByte();
				ushort cnt1 = ps.ReadUInt16();
				for (int i1=0; i1<cnt1; i1++)
				{
					OtherItem2 t = new OtherItem2();
					if (!t.Unpack(ps)) return false;
					this._soul_list.Add(t);
				}
				// If the stream ends before these last four bytes, the catch below returns false
				// even though the lists were already filled.
				this._cd = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Request with two one-byte fields, a type byte and a repeat count, 2 bytes in total.
	/// </summary>
	public class DrawMaterial : IProtoBody
	{
		public byte  _etype;
		public byte  _times;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(this._etype);
			ps.WriteByte(this._times);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._etype = ps.ReadByte();
				this._times = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply carrying a counted list of reward batches; Size is the 2-byte count plus each batch's
	/// own size.
	/// </summary>
	public class DrawMaterialOk : IProtoBody
	{
		public List<GainItemBatch> _rewards = new List<GainItemBatch>();
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._rewards.Count; i0++) s += this._rewards[i0].Size;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)this._rewards.Count);
			for (int i0=0; i0<this._rewards.Count; i0++)
				this._rewards[i0].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					GainItemBatch t = new GainItemBatch();
					if (!t.Unpack(ps)) return false;
					this._rewards.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Request carrying one byte, _form_usage, as its whole body.
	/// </summary>
	public class DuelistBeginFight : IProtoBody
	{
		public byte _form_usage;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 1;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteByte(this._form_usage);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._form_usage = ps.ReadByte();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless message; its encoding is empty and decoding always succeeds.
	/// </summary>
	public class DuelistCancelFight : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless message with an empty encoding, handled the same way as the other fieldless
	/// bodies.
	/// </summary>
	public class DuelistCancelFightNotify : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless message; Pack writes nothing and Unpack returns true at once.
	/// </summary>
	public class DuelistClearFightEntrance : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	
	/// <summary>
	/// Result body for a fight: a win flag, a counted list of per-player stats, score changes,
	/// currency amounts, an extra reward flag with three amounts, and a final reward batch.
	/// </summary>
	public class DuelistFightResult : IProtoBody
	{
		public bool   _win;
		public List<DuelistPlayerStat> _player_stats = new List<DuelistPlayerStat>();
		public short  _add_score;
		public ushort  _score;
		public uint  _gold;
		public bool   _extra_reward;
		public uint  _extra_coin;
		public uint  _extra_gold;
		public uint  _extra_diamond;
		public GainItemBatch _rewards = new GainItemBatch();
		internal override int Size
		{
			get
			{
				// The constant 24 is 1 (win) + 2 (stats count) + 2 (Int16 add score) + 2 (score) +
				// 4 (gold) + 1 (extra flag) + 12 (three UInt32 extras). The stats entries and the
				// reward batch add their own sizes.
				int s = 0;
				for (int i0=0; i0<this._player_stats.Count; i0++) s += this._player_stats[i0].Size;
				s += this._rewards.Size;
				s += 24;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteBool(this._win);
			ps.WriteUInt16((ushort)this._player_stats.Count);
			for (int i0=0; i0<this._player_stats.Count; i0++)
				this._player_stats[i0].Pack(ps);
			// _add_score is the one signed field here, written as Int16, so it can carry a
			// negative change; Unpack must read it with ReadInt16 to keep the sign.
			ps.WriteInt16(this._add_score);
			ps.WriteUInt16(this._score);
			ps.WriteUInt32(this._gold);
			// The extra amounts are written whether or not _extra_reward is set, so the layout
			// does not depend on the flag.
			ps.WriteBool(this._extra_reward);
			ps.WriteUInt32(this._extra_coin);
			ps.WriteUInt32(this._extra_gold);
			ps.WriteUInt32(this._extra_diamond);
			this._rewards.Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._win = ps.ReadBool();
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					DuelistPlayerStat t = new DuelistPlayerStat();
					if (!t.Unpack(ps)) return false;
					this._player_stats.Add(t);
				}
				this._add_score = ps.ReadInt16();
				this._score = ps.ReadUInt16();
				this._gold = ps.ReadUInt32();
				this._extra_reward = ps.ReadBool();
				this._extra_coin = ps.ReadUInt32();
				this._extra_gold = ps.ReadUInt32();
				this._extra_diamond = ps.ReadUInt32();
				// The reward batch is the last item on the wire; if it fails, every earlier field
				// stays assigned but the result is false.
				if (!this._rewards.Unpack(ps)) return false;
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Per-hero stat: a 16-bit hero id followed by a 32-bit amount, 6 bytes fixed.
	/// </summary>
	public class DuelistPlayerHeroStat : IProtoBody
	{
		public ushort  _hero_id;
		public uint  _hurt;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 6;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._hero_id);
			ps.WriteUInt32(this._hurt);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._hero_id = ps.ReadUInt16();
				this._hurt = ps.ReadUInt32();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Per-player stat: two 32-bit ids, a name string, a one-byte icon and a counted list of
	/// per-hero stats.
	/// </summary>
	public class DuelistPlayerStat : IProtoBody
	{
		public uint  _gid;
		public uint  _player_id;
		public string _name;
		public byte  _icon;
		public List<DuelistPlayerHeroStat> _hero_stats = new List<DuelistPlayerHeroStat>();
		internal override int Size
		{
			get
			{
				// The constant 12 is 4 + 4 for the ids, 1 for the name terminator, 1 for the icon
				// and 2 for the list count. For example, name "ab" and two hero stats give 2 + 12
				// + 12 = 26.
				int s = 0;
				if(this._name != null) s += System.Text.Encoding.UTF8.GetByteCount(this._name);
				for (int i0=0; i0<this._hero_stats.Count; i0++) s += this._hero_stats[i0].Size;
				s += 12;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt32(this._gid);
			ps.WriteUInt32(this._player_id);
			ps.WriteUtf8StringZ(this._name);
			ps.WriteByte(this._icon);
			// Each hero stat is a fixed 6 bytes, so this list costs 2 + 6 × count bytes.
			ps.WriteUInt16((ushort)this._hero_stats.Count);
			for (int i0=0; i0<this._hero_stats.Count; i0++)
				this._hero_stats[i0].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._gid = ps.ReadUInt32();
				this._player_id = ps.ReadUInt32();
				this._name = ps.ReadUtf8StringZ();
				this._icon = ps.ReadByte();
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					DuelistPlayerHeroStat t = new DuelistPlayerHeroStat();
					if (!t.Unpack(ps)) return false;
					this._hero_stats.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless query with an empty encoding.
	/// </summary>
	public class DuelistQueryOpen : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	/// <summary>
	/// Request carrying a single 16-bit rank value.
	/// </summary>
	public class DuelistQueryRankDetail : IProtoBody
	{
		public ushort  _rank;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._rank);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._rank = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply carrying a counted list of HeroInfo3 bodies, each sized, packed and unpacked by that
	/// type.
	/// </summary>
	public class DuelistQueryRankDetailOk : IProtoBody
	{
		public List<HeroInfo3> _heros = new List<HeroInfo3>();
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._heros.Count; i0++) s += this._heros[i0].Size;
				s += 2;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16((ushort)this._heros.Count);
			for (int i0=0; i0<this._heros.Count; i0++)
				this._heros[i0].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					HeroInfo3 t = new HeroInfo3();
					if (!t.Unpack(ps)) return false;
					this._heros.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless request; its type alone identifies it.
	/// </summary>
	public class DuelistQueryRankList : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply with two 16-bit values for the local player, followed by a counted list of rank
	/// entries.
	/// </summary>
	public class DuelistQueryRankListOk : IProtoBody
	{
		public ushort  _my_rank;
		public ushort  _my_score;
		public List<DuelistRankInfo> _rank_infos = new List<DuelistRankInfo>();
		internal override int Size
		{
			get
			{
				int s = 0;
				for (int i0=0; i0<this._rank_infos.Count; i0++) s += this._rank_infos[i0].Size;
				// The constant 6 is the two UInt16 fields plus the 2-byte list count.
				s += 6;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._my_rank);
			ps.WriteUInt16(this._my_score);
			ps.WriteUInt16((ushort)this._rank_infos.Count);
			for (int i0=0; i0<this._rank_infos.Count; i0++)
				this._rank_infos[i0].Pack(ps);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._my_rank = ps.ReadUInt16();
				this._my_score = ps.ReadUInt16();
				ushort cnt0 = ps.ReadUInt16();
				for (int i0=0; i0<cnt0; i0++)
				{
					DuelistRankInfo t = new DuelistRankInfo();
					if (!t.Unpack(ps)) return false;
					this._rank_infos.Add(t);
				}
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Fieldless query whose body encodes to zero bytes.
	/// </summary>
	public class DuelistQueryScene : IProtoBody
	{
		internal override int Size
		{
			get
			{
				int s = 0;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			return true;
		}
	}
	
	
	/// <summary>
	/// Reply with four fixed fields, 2 + 4 + 2 + 2 = 10 bytes. The 32-bit coin value sits between
	/// 16-bit fields, so field order decides every offset.
	/// </summary>
	public class DuelistQuerySceneOk : IProtoBody
	{
		public ushort  _my_rank;
		public uint  _duelist_coin;
		public ushort  _duelist_score;
		public ushort  _duelist_max_score;
		internal override int Size
		{
			get
			{
				int s = 0;
				s += 10;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._my_rank);
			ps.WriteUInt32(this._duelist_coin);
			ps.WriteUInt16(this._duelist_score);
			ps.WriteUInt16(this._duelist_max_score);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._my_rank = ps.ReadUInt16();
				this._duelist_coin = ps.ReadUInt32();
				this._duelist_score = ps.ReadUInt16();
				this._duelist_max_score = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Rank list entry: 16-bit rank, a name string, 16-bit level, one-byte icon and 16-bit score.
	/// </summary>
	public class DuelistRankInfo : IProtoBody
	{
		public ushort  _rank;
		public string _name;
		public ushort  _level;
		public byte  _icon;
		public ushort  _score;
		internal override int Size
		{
			get
			{
				// The constant 8 is 2 (rank) + 1 (name terminator) + 2 (level) + 1 (icon) + 2
				// (score). For example, the name "abc" gives 3 + 8 = 11.
				int s = 0;
				if(this._name != null) s += System.Text.Encoding.UTF8.GetByteCount(this._name);
				s += 8;
				return s;
			}
		}

		internal override void Pack(ProtoBodyStream ps)
		{
			ps.WriteUInt16(this._rank);
			ps.WriteUtf8StringZ(this._name);
			ps.WriteUInt16(this._level);
			ps.WriteByte(this._icon);
			ps.WriteUInt16(this._score);
		}

		internal override bool Unpack(ProtoBodyStream ps)
		{
			try
			{
				this._rank = ps.ReadUInt16();
				// The name's length is not prefixed; the reader finds its end by the terminator,
				// so the fields after it have no fixed offset.
				this._name = ps.ReadUtf8StringZ();
				this._level = ps.ReadUInt16();
				this._icon = ps.ReadByte();
				this._score = ps.ReadUInt16();
			}
			catch (ProtoBodyStream.EosException)
			{
				return false;
			}
			return true;
		}
	}
}
