/*
 * Defines the byte layouts for a set of message bodies. Each class holds public fields and reports
 * its encoded length through Size. Pack writes the fields into a ProtoBodyStream in declaration
 * order, and Unpack reads them back in that same order. Fixed-width fields add known byte counts.
 * Strings go through the Utf8StringZ calls and are sized as their UTF-8 bytes plus one. Every list
 * is preceded by a 16-bit element count. Composite bodies nest: a parent's Size, Pack and Unpack
 * call the same members on each child, so a layout change in a child shifts every parent that
 * embeds it. A short stream or a failing child makes Unpack return false instead of throwing.
 */
#pragma warning disable 1591,0169,0612
#region Designer generated code


using System;
using System.Text;
using System.Collections.Generic;
using LitJson;

namespace NetClient {
  /// <summary>
  /// Holds one record made of attacker identity and score values, a name string, two counted nested
  /// lists, and a trailing bool. The wire layout follows that field order exactly.
  /// </summary>
  public class UgcCastleLoseRecord: IProtoBody {
    public uint _sn;

    public uint _ts;

    public uint _atk_sg_id;

    /// <summary>
    /// May be null; Size then counts only the single byte reserved as _atk_name[0], and the UTF-8
    /// byte count is skipped.
    /// </summary>
    public string _atk_name;

    public ushort _atk_level;

    public byte _atk_icon;

    public ushort _atk_score;

    public ushort _score_lose;

    public uint _cloud_iron_lose;

    /// <summary>
    /// Goes out as a 16-bit count followed by each entry's own encoding. Unpack appends to this
    /// list rather than replacing it, so the list should be empty before decoding.
    /// </summary>
    public List<UgcAttackerHeroInfo> _atk_hero_info = new List<UgcAttackerHeroInfo>();

    public List<UgcAttackerCardInfo> _atk_card_info = new List<UgcAttackerCardInfo>();

    public bool _read;

    public UgcCastleLoseRecord() {
    }

    /// <summary>
    /// Adds the variable parts, the name's UTF-8 bytes and every nested entry's Size, to the 29
    /// fixed bytes listed below. Example: name "abc" (3 bytes), no heroes and no cards gives 3 + 29
    /// = 32. This value must stay equal to what Pack writes, so any field added to Pack needs its
    /// width added here too.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        if (_atk_name != null) {
          _size += Encoding.UTF8.GetByteCount(_atk_name);
        }
        for (var _i = 0; _i < _atk_hero_info.Count; ++_i) {
          _size += _atk_hero_info[_i].Size;
        }
        for (var _i = 0; _i < _atk_card_info.Count; ++_i) {
          _size += _atk_card_info[_i].Size;
        }

        // _sn: 4
        // _ts: 4
        // _atk_sg_id: 4
        // _atk_name[0]: 1
        // _atk_level: 2
        // _atk_icon: 1
        // _atk_score: 2
        // _score_lose: 2
        // _cloud_iron_lose: 4
        // _atk_hero_info_count: 2
        // _atk_card_info_count: 2
        // _read: 1
        _size += 29;

        return _size;
      }
    }

    /// <summary>
    /// Writes fields in exactly the order Unpack reads them; reordering one side alone shifts every
    /// later field. Each count is written before its entries so the reader knows how many to parse.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_sn);
      ps.WriteUInt32(_ts);
      ps.WriteUInt32(_atk_sg_id);
      ps.WriteUtf8StringZ(_atk_name);
      ps.WriteUInt16(_atk_level);
      ps.WriteByte(_atk_icon);
      ps.WriteUInt16(_atk_score);
      ps.WriteUInt16(_score_lose);
      ps.WriteUInt32(_cloud_iron_lose);
      // The count travels as 16 bits, so this list is meant to hold at most 65535 entries.
      ps.WriteUInt16((ushort)_atk_hero_info.Count);
      for (var _i = 0; _i < _atk_hero_info.Count; ++_i) {
        _atk_hero_info[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_atk_card_info.Count);
      for (var _i = 0; _i < _atk_card_info.Count; ++_i) {
        _atk_card_info[_i].Pack(ps);
      }
      ps.WriteBool(_read);
    }

    /// <summary>
    /// Reads fields in Pack's order. Returns false if the stream runs out (EosException) or any
    /// nested entry fails. Fields and entries read before a failure stay set, so a false result
    /// leaves the object partly filled. Because the lists are only appended to, decode into a fresh
    /// instance.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _sn = ps.ReadUInt32();
        _ts = ps.ReadUInt32();
        _atk_sg_id = ps.ReadUInt32();
        _atk_name = ps.ReadUtf8StringZ();
        _atk_level = ps.ReadUInt16();
        _atk_icon = ps.ReadByte();
        _atk_score = ps.ReadUInt16();
        _score_lose = ps.ReadUInt16();
        _cloud_iron_lose = ps.ReadUInt32();
        var _atk_hero_info_count = ps.ReadUInt16();
        for (var _i = 0; _i < _atk_hero_info_count; ++_i) {
          var _x = new UgcAttackerHeroInfo();
          // A nested failure stops the whole decode at once; the remaining fields, including the
          // card list and _read, are not read.
          if (!_x.Unpack(ps)) {
            return false;
          }
          _atk_hero_info.Add(_x);
        }
        var _atk_card_info_count = ps.ReadUInt16();
        for (var _i = 0; _i < _atk_card_info_count; ++_i) {
          var _x = new UgcAttackerCardInfo();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _atk_card_info.Add(_x);
        }
        _read = ps.ReadBool();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Holds a hero id and position plus four lists. Card ids travel as raw bytes, while the other
  /// three lists hold nested bodies with their own layouts.
  /// </summary>
  public class UgcDefendForm: IProtoBody {
    public ushort _hero_id;

    public byte _hero_x;

    public byte _hero_z;

    /// <summary>
    /// Each id is one byte on the wire, so this list adds exactly Count bytes to Size, with no
    /// per-entry Size call.
    /// </summary>
    public List<byte> _card_ids = new List<byte>();

    public List<UgcBeastTide> _beast_tides = new List<UgcBeastTide>();

    public List<UgcTrapFormInfo> _trap_set = new List<UgcTrapFormInfo>();

    public List<UgcTerrainTile> _terrain_tile_set = new List<UgcTerrainTile>();

    public UgcDefendForm() {
    }

    /// <summary>
    /// Sums the card-id bytes and each nested element's Size, then adds the 12 fixed bytes below.
    /// Example: 3 card ids and three empty nested lists give 3 + 12 = 15.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        _size += _card_ids.Count;
        for (var _i = 0; _i < _beast_tides.Count; ++_i) {
          _size += _beast_tides[_i].Size;
        }
        for (var _i = 0; _i < _trap_set.Count; ++_i) {
          _size += _trap_set[_i].Size;
        }
        for (var _i = 0; _i < _terrain_tile_set.Count; ++_i) {
          _size += _terrain_tile_set[_i].Size;
        }

        // _hero_id: 2
        // _hero_x: 1
        // _hero_z: 1
        // _card_ids_count: 2
        // _beast_tides_count: 2
        // _trap_set_count: 2
        // _terrain_tile_set_count: 2
        _size += 12;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16(_hero_id);
      ps.WriteByte(_hero_x);
      ps.WriteByte(_hero_z);
      // Like every count here, this is written as 16 bits, so the list is expected to hold at most
      // 65535 ids.
      ps.WriteUInt16((ushort)_card_ids.Count);
      for (var _i = 0; _i < _card_ids.Count; ++_i) {
        ps.WriteByte(_card_ids[_i]);
      }
      ps.WriteUInt16((ushort)_beast_tides.Count);
      for (var _i = 0; _i < _beast_tides.Count; ++_i) {
        _beast_tides[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_trap_set.Count);
      for (var _i = 0; _i < _trap_set.Count; ++_i) {
        _trap_set[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_terrain_tile_set.Count);
      for (var _i = 0; _i < _terrain_tile_set.Count; ++_i) {
        _terrain_tile_set[_i].Pack(ps);
      }
    }

    /// <summary>
    /// Same layout as Pack. A count of zero skips that list's loop and moves straight on to the
    /// next count.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _hero_id = ps.ReadUInt16();
        _hero_x = ps.ReadByte();
        _hero_z = ps.ReadByte();
        var _card_ids_count = ps.ReadUInt16();
        for (var _i = 0; _i < _card_ids_count; ++_i) {
          // Ids are read directly as single bytes, so only the end of the stream can stop this
          // loop.
          _card_ids.Add(ps.ReadByte());
        }
        var _beast_tides_count = ps.ReadUInt16();
        for (var _i = 0; _i < _beast_tides_count; ++_i) {
          var _x = new UgcBeastTide();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _beast_tides.Add(_x);
        }
        var _trap_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _trap_set_count; ++_i) {
          var _x = new UgcTrapFormInfo();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _trap_set.Add(_x);
        }
        var _terrain_tile_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _terrain_tile_set_count; ++_i) {
          var _x = new UgcTerrainTile();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _terrain_tile_set.Add(_x);
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Pairs a one-byte _wave with a counted list of UgcCardInfo entries.
  /// </summary>
  public class UgcDefenderBeastTide: IProtoBody {
    public byte _wave;

    public List<UgcCardInfo> _monsters = new List<UgcCardInfo>();

    public UgcDefenderBeastTide() {
    }

    /// <summary>
    /// With no monsters Size is 3: the wave byte plus the 2-byte count. Each monster then adds its
    /// own Size.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        for (var _i = 0; _i < _monsters.Count; ++_i) {
          _size += _monsters[_i].Size;
        }

        // _wave: 1
        // _monsters_count: 2
        _size += 3;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_wave);
      ps.WriteUInt16((ushort)_monsters.Count);
      for (var _i = 0; _i < _monsters.Count; ++_i) {
        _monsters[_i].Pack(ps);
      }
    }

    /// <summary>
    /// If a monster entry fails, the entries decoded before it stay in _monsters and false is
    /// returned.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _wave = ps.ReadByte();
        var _monsters_count = ps.ReadUInt16();
        for (var _i = 0; _i < _monsters_count; ++_i) {
          var _x = new UgcCardInfo();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _monsters.Add(_x);
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Carries one string and nothing else, so its wire form is just that string.
  /// </summary>
  public class UgcDefenderFormNotify: IProtoBody {
    public string _defender_form;

    public UgcDefenderFormNotify() {
    }

    /// <summary>
    /// A null string counts as 0 UTF-8 bytes plus the reserved byte, so Size is 1. Bytes are
    /// counted per encoded byte, not per char: a character taking two UTF-8 bytes adds 2.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        if (_defender_form != null) {
          _size += Encoding.UTF8.GetByteCount(_defender_form);
        }

        // _defender_form[0]: 1
        _size++;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUtf8StringZ(_defender_form);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _defender_form = ps.ReadUtf8StringZ();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Fixed 5-byte body: three single bytes, then a 16-bit _final_quantity.
  /// </summary>
  public class UgcDropMapSkill: IProtoBody {
    public byte _skill_id;

    public byte _quantity;

    public byte _level;

    public ushort _final_quantity;

    public UgcDropMapSkill() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _skill_id: 1
        // _quantity: 1
        // _level: 1
        // _final_quantity: 2
        _size += 5;

        return _size;
      }
    }

    /// <summary>
    /// _quantity is written as one byte and _final_quantity as two, so the two fields have
    /// different ranges (0-255 versus 0-65535) on the wire.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_skill_id);
      ps.WriteByte(_quantity);
      ps.WriteByte(_level);
      ps.WriteUInt16(_final_quantity);
    }

    /// <summary>
    /// Any short stream, even one missing only the last byte of _final_quantity, returns false with
    /// the earlier bytes already assigned.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _skill_id = ps.ReadByte();
        _quantity = ps.ReadByte();
        _level = ps.ReadByte();
        _final_quantity = ps.ReadUInt16();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Same byte layout as UgcDropMapSkill: three bytes, then a 16-bit value, 5 bytes in total.
  /// </summary>
  public class UgcDropMobCard: IProtoBody {
    public byte _card_id;

    public byte _quantity;

    public byte _card_level;

    public ushort _final_quantity;

    public UgcDropMobCard() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _card_id: 1
        // _quantity: 1
        // _card_level: 1
        // _final_quantity: 2
        _size += 5;

        return _size;
      }
    }

    /// <summary>
    /// Order matters: _card_level sits between the two quantities, so swapping writes here would
    /// mislabel them on the reading side.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_card_id);
      ps.WriteByte(_quantity);
      ps.WriteByte(_card_level);
      ps.WriteUInt16(_final_quantity);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _card_id = ps.ReadByte();
        _quantity = ps.ReadByte();
        _card_level = ps.ReadByte();
        _final_quantity = ps.ReadUInt16();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Fixed 7-byte body. Unlike the other drop bodies, its item id is 16-bit and its _final_quantity
  /// is 32-bit.
  /// </summary>
  public class UgcDropOtherItem: IProtoBody {
    public ushort _item_id;

    public byte _quantity;

    public uint _final_quantity;

    public UgcDropOtherItem() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _item_id: 2
        // _quantity: 1
        // _final_quantity: 4
        _size += 7;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16(_item_id);
      ps.WriteByte(_quantity);
      ps.WriteUInt32(_final_quantity);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _item_id = ps.ReadUInt16();
        _quantity = ps.ReadByte();
        _final_quantity = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Fixed-width values with two strings placed mid-record. Every field after a string therefore
  /// sits at an offset that depends on that string's length.
  /// </summary>
  public class UgcFightRecord: IProtoBody {
    public uint _sg_id;

    public uint _attacker_id;

    public string _attacker_name;

    public byte _attacker_icon;

    public byte _attacker_level;

    public uint _attacker_score;

    public uint _fight_time;

    public bool _defender_win;

    public string _fight_redeem_code;

    public uint _lose_iron_cloud;

    public uint _final_score;

    public UgcFightRecord() {
    }

    /// <summary>
    /// Each string adds its UTF-8 byte count to the 29 fixed bytes, which already include one
    /// reserved byte per string. Example: a 4-byte _attacker_name and a null _fight_redeem_code
    /// give 4 + 0 + 29 = 33.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        if (_attacker_name != null) {
          _size += Encoding.UTF8.GetByteCount(_attacker_name);
        }
        if (_fight_redeem_code != null) {
          _size += Encoding.UTF8.GetByteCount(_fight_redeem_code);
        }

        // _sg_id: 4
        // _attacker_id: 4
        // _attacker_name[0]: 1
        // _attacker_icon: 1
        // _attacker_level: 1
        // _attacker_score: 4
        // _fight_time: 4
        // _defender_win: 1
        // _fight_redeem_code[0]: 1
        // _lose_iron_cloud: 4
        // _final_score: 4
        _size += 29;

        return _size;
      }
    }

    /// <summary>
    /// The strings carry no length prefix, so the fields after them can only be located by reading
    /// in this exact order.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_sg_id);
      ps.WriteUInt32(_attacker_id);
      ps.WriteUtf8StringZ(_attacker_name);
      ps.WriteByte(_attacker_icon);
      ps.WriteByte(_attacker_level);
      ps.WriteUInt32(_attacker_score);
      ps.WriteUInt32(_fight_time);
      ps.WriteBool(_defender_win);
      ps.WriteUtf8StringZ(_fight_redeem_code);
      ps.WriteUInt32(_lose_iron_cloud);
      ps.WriteUInt32(_final_score);
    }

    /// <summary>
    /// Reads in Pack's order. If the order differs before either string, every following field is
    /// misplaced rather than rejected.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _sg_id = ps.ReadUInt32();
        _attacker_id = ps.ReadUInt32();
        _attacker_name = ps.ReadUtf8StringZ();
        _attacker_icon = ps.ReadByte();
        _attacker_level = ps.ReadByte();
        _attacker_score = ps.ReadUInt32();
        _fight_time = ps.ReadUInt32();
        _defender_win = ps.ReadBool();
        _fight_redeem_code = ps.ReadUtf8StringZ();
        _lose_iron_cloud = ps.ReadUInt32();
        _final_score = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Two one-byte fields: always 2 bytes on the wire.
  /// </summary>
  public class UgcFormCardInfo: IProtoBody {
    public byte _card_id;

    public byte _num;

    public UgcFormCardInfo() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _card_id: 1
        // _num: 1
        _size += 2;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_card_id);
      ps.WriteByte(_num);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _card_id = ps.ReadByte();
        _num = ps.ReadByte();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Holds only a counted list of UgcCard2 entries: 2 count bytes plus each entry's Size.
  /// </summary>
  public class UgcGainCardsNotify: IProtoBody {
    public List<UgcCard2> _card_set = new List<UgcCard2>();

    public UgcGainCardsNotify() {
    }

    internal override int Size {
      get {
        var _size = 0;
        for (var _i = 0; _i < _card_set.Count; ++_i) {
          _size += _card_set[_i].Size;
        }

        // _card_set_count: 2
        _size += 2;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16((ushort)_card_set.Count);
      for (var _i = 0; _i < _card_set.Count; ++_i) {
        _card_set[_i].Pack(ps);
      }
    }

    /// <summary>
    /// An empty list still costs the 2-byte count. A count of zero reads nothing more and returns
    /// true.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        var _card_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _card_set_count; ++_i) {
          var _x = new UgcCard2();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _card_set.Add(_x);
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Carries no fields: Size is 0, Pack writes nothing, and Unpack reads nothing and returns true.
  /// </summary>
  public class UgcGainCloudIron: IProtoBody {
    public UgcGainCloudIron() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    /// <summary>
    /// Returns true without touching the stream, so this body never fails to decode.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }

  /// <summary>
  /// A single unsigned 32-bit value, 4 bytes.
  /// </summary>
  public class UgcGainCloudIronOk: IProtoBody {
    public uint _cloud_iron_num;

    public UgcGainCloudIronOk() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _cloud_iron_num: 4
        _size += 4;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_cloud_iron_num);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _cloud_iron_num = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Same shape as UgcGainCardsNotify, but its entries are decoded as UGCCard rather than UgcCard2.
  /// </summary>
  public class UgcGainSourceNotify: IProtoBody {
    public List<UGCCard> _source = new List<UGCCard>();

    public UgcGainSourceNotify() {
    }

    internal override int Size {
      get {
        var _size = 0;
        for (var _i = 0; _i < _source.Count; ++_i) {
          _size += _source[_i].Size;
        }

        // _source_count: 2
        _size += 2;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16((ushort)_source.Count);
      for (var _i = 0; _i < _source.Count; ++_i) {
        _source[_i].Pack(ps);
      }
    }

    /// <summary>
    /// Each UGCCard is built fresh and added only after its own Unpack succeeds, so a failed entry
    /// is never added to _source.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        var _source_count = ps.ReadUInt16();
        for (var _i = 0; _i < _source_count; ++_i) {
          var _x = new UGCCard();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _source.Add(_x);
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Empty body, like UgcGainCloudIron: zero bytes in both directions.
  /// </summary>
  public class UgcGetCastleProduce: IProtoBody {
    public UgcGetCastleProduce() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }

  /// <summary>
  /// A single unsigned 32-bit _cloud_iron, 4 bytes.
  /// </summary>
  public class UgcGetCastleProduceOk: IProtoBody {
    public uint _cloud_iron;

    public UgcGetCastleProduceOk() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _cloud_iron: 4
        _size += 4;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_cloud_iron);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _cloud_iron = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Carries only a 32-bit _sn, 4 bytes.
  /// </summary>
  public class UgcGetRecordResource: IProtoBody {
    public uint _sn;

    public UgcGetRecordResource() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _sn: 4
        _size += 4;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_sn);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _sn = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Wraps one GainItemBatch with no prefix of its own, so its wire form and Size are exactly the
  /// batch's.
  /// </summary>
  public class UgcGetRecordResourceOk: IProtoBody {
    /// <summary>
    /// Created up front so Size, Pack and Unpack can use it without a null check; Unpack fills this
    /// existing instance in place.
    /// </summary>
    public GainItemBatch _reward = new GainItemBatch();

    public UgcGetRecordResourceOk() {
    }

    internal override int Size {
      get {
        var _size = 0;
        _size += _reward.Size;
        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      _reward.Pack(ps);
    }

    /// <summary>
    /// A false from the batch is passed up unchanged, and an EosException thrown inside the batch
    /// is also turned into false here.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        if (!_reward.Unpack(ps)) {
          return false;
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Empty body: Size 0 and no stream access.
  /// </summary>
  public class UgcGetResIslandProduce: IProtoBody {
    public UgcGetResIslandProduce() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }

  /// <summary>
  /// Four unsigned 32-bit amounts in a fixed 16-byte body, written and read in declaration order.
  /// </summary>
  public class UgcGetResIslandProduceOk: IProtoBody {
    public uint _gold;

    public uint _diamond;

    public uint _train_stone;

    public uint _magic_spar;

    public UgcGetResIslandProduceOk() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _gold: 4
        // _diamond: 4
        // _train_stone: 4
        // _magic_spar: 4
        _size += 16;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt32(_gold);
      ps.WriteUInt32(_diamond);
      ps.WriteUInt32(_train_stone);
      ps.WriteUInt32(_magic_spar);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _gold = ps.ReadUInt32();
        _diamond = ps.ReadUInt32();
        _train_stone = ps.ReadUInt32();
        _magic_spar = ps.ReadUInt32();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Two bytes: _id, then _level.
  /// </summary>
  public class UgcMapSet: IProtoBody {
    public byte _id;

    public byte _level;

    public UgcMapSet() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _id: 1
        // _level: 1
        _size += 2;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_id);
      ps.WriteByte(_level);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _id = ps.ReadByte();
        _level = ps.ReadByte();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// 4-byte body: two single bytes followed by a 16-bit _fragments.
  /// </summary>
  public class UgcMapSkillSet: IProtoBody {
    public byte _id;

    public byte _level;

    public ushort _fragments;

    public UgcMapSkillSet() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _id: 1
        // _level: 1
        // _fragments: 2
        _size += 4;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_id);
      ps.WriteByte(_level);
      ps.WriteUInt16(_fragments);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _id = ps.ReadByte();
        _level = ps.ReadByte();
        _fragments = ps.ReadUInt16();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Same 4-byte layout as UgcMapSkillSet: _id, _level, then a 16-bit _fragments.
  /// </summary>
  public class UgcMobCardSet: IProtoBody {
    public byte _id;

    public byte _level;

    public ushort _fragments;

    public UgcMobCardSet() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _id: 1
        // _level: 1
        // _fragments: 2
        _size += 4;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_id);
      ps.WriteByte(_level);
      ps.WriteUInt16(_fragments);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _id = ps.ReadByte();
        _level = ps.ReadByte();
        _fragments = ps.ReadUInt16();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// A 16-bit position, one string, then fixed fields. _server_id and _iron are signed 32-bit
  /// values, written and read with the Int32 calls, unlike most counters in this file.
  /// </summary>
  public class UgcOpponent: IProtoBody {
    public ushort _pos_id;

    public string _name;

    public int _server_id;

    public byte _icon;

    public ushort _score;

    public int _iron;

    public byte _map_id;

    public byte _map_level;

    public ushort _level;

    public UgcOpponent() {
    }

    /// <summary>
    /// The 18 fixed bytes already include the name's reserved byte. Example: a null _name gives 0 +
    /// 18 = 18; a name taking two UTF-8 bytes gives 20.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        if (_name != null) {
          _size += Encoding.UTF8.GetByteCount(_name);
        }

        // _pos_id: 2
        // _name[0]: 1
        // _server_id: 4
        // _icon: 1
        // _score: 2
        // _iron: 4
        // _map_id: 1
        // _map_level: 1
        // _level: 2
        _size += 18;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16(_pos_id);
      ps.WriteUtf8StringZ(_name);
      ps.WriteInt32(_server_id);
      ps.WriteByte(_icon);
      ps.WriteUInt16(_score);
      ps.WriteInt32(_iron);
      ps.WriteByte(_map_id);
      ps.WriteByte(_map_level);
      ps.WriteUInt16(_level);
    }

    /// <summary>
    /// The name sits second, so every field from _server_id onward is found only after the whole
    /// string has been read.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _pos_id = ps.ReadUInt16();
        _name = ps.ReadUtf8StringZ();
        _server_id = ps.ReadInt32();
        _icon = ps.ReadByte();
        _score = ps.ReadUInt16();
        _iron = ps.ReadInt32();
        _map_id = ps.ReadByte();
        _map_level = ps.ReadByte();
        _level = ps.ReadUInt16();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// A 16-bit hero id and six hero bytes, followed by four counted lists in fixed order: cards,
  /// beast tides, traps, terrain tiles. The last three list types match UgcDefendForm, but cards
  /// here are full UgcCard2 entries instead of raw byte ids.
  /// </summary>
  public class UgcOpponentDefendForm: IProtoBody {
    public ushort _hero_id;

    public byte _hero_star;

    public byte _hero_level;

    public byte _hero_breach_level;

    public byte _hero_rune_level;

    public byte _hero_x;

    public byte _hero_z;

    public List<UgcCard2> _card_set = new List<UgcCard2>();

    public List<UgcBeastTide> _beast_tide_set = new List<UgcBeastTide>();

    public List<UgcTrapFormInfo> _trap_set = new List<UgcTrapFormInfo>();

    public List<UgcTerrainTile> _terrain_tile_set = new List<UgcTerrainTile>();

    public UgcOpponentDefendForm() {
    }

    /// <summary>
    /// 16 fixed bytes: 8 for the hero fields and 2 for each of the four counts. With all lists
    /// empty, Size is 16; otherwise each element adds its own Size.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        for (var _i = 0; _i < _card_set.Count; ++_i) {
          _size += _card_set[_i].Size;
        }
        for (var _i = 0; _i < _beast_tide_set.Count; ++_i) {
          _size += _beast_tide_set[_i].Size;
        }
        for (var _i = 0; _i < _trap_set.Count; ++_i) {
          _size += _trap_set[_i].Size;
        }
        for (var _i = 0; _i < _terrain_tile_set.Count; ++_i) {
          _size += _terrain_tile_set[_i].Size;
        }

        // _hero_id: 2
        // _hero_star: 1
        // _hero_level: 1
        // _hero_breach_level: 1
        // _hero_rune_level: 1
        // _hero_x: 1
        // _hero_z: 1
        // _card_set_count: 2
        // _beast_tide_set_count: 2
        // _trap_set_count: 2
        // _terrain_tile_set_count: 2
        _size += 16;

        return _size;
      }
    }

    /// <summary>
    /// Writes each list as a count followed by its entries. The four lists must stay in this order,
    /// because the reader has no other way to tell where one list ends.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteUInt16(_hero_id);
      ps.WriteByte(_hero_star);
      ps.WriteByte(_hero_level);
      ps.WriteByte(_hero_breach_level);
      ps.WriteByte(_hero_rune_level);
      ps.WriteByte(_hero_x);
      ps.WriteByte(_hero_z);
      ps.WriteUInt16((ushort)_card_set.Count);
      for (var _i = 0; _i < _card_set.Count; ++_i) {
        _card_set[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_beast_tide_set.Count);
      for (var _i = 0; _i < _beast_tide_set.Count; ++_i) {
        _beast_tide_set[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_trap_set.Count);
      for (var _i = 0; _i < _trap_set.Count; ++_i) {
        _trap_set[_i].Pack(ps);
      }
      ps.WriteUInt16((ushort)_terrain_tile_set.Count);
      for (var _i = 0; _i < _terrain_tile_set.Count; ++_i) {
        _terrain_tile_set[_i].Pack(ps);
      }
    }

    /// <summary>
    /// Lists are read in Pack's order. A failing entry in an early list returns false before any
    /// later count is read, leaving those later lists empty.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _hero_id = ps.ReadUInt16();
        _hero_star = ps.ReadByte();
        _hero_level = ps.ReadByte();
        _hero_breach_level = ps.ReadByte();
        _hero_rune_level = ps.ReadByte();
        _hero_x = ps.ReadByte();
        _hero_z = ps.ReadByte();
        var _card_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _card_set_count; ++_i) {
          var _x = new UgcCard2();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _card_set.Add(_x);
        }
        var _beast_tide_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _beast_tide_set_count; ++_i) {
          var _x = new UgcBeastTide();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _beast_tide_set.Add(_x);
        }
        var _trap_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _trap_set_count; ++_i) {
          var _x = new UgcTrapFormInfo();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _trap_set.Add(_x);
        }
        var _terrain_tile_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _terrain_tile_set_count; ++_i) {
          var _x = new UgcTerrainTile();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _terrain_tile_set.Add(_x);
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Single-byte body holding _base_id.
  /// </summary>
  public class UgcQueryBaseIslandDetail: IProtoBody {
    public byte _base_id;

    public UgcQueryBaseIslandDetail() {
    }

    internal override int Size {
      get {
        var _size = 0;

        // _base_id: 1
        _size++;

        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      ps.WriteByte(_base_id);
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        _base_id = ps.ReadByte();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Wraps one UgcOpponentDefendForm with nothing before or after it, so this body's size is that
  /// form's size.
  /// </summary>
  public class UgcQueryBaseIslandDetailOk: IProtoBody {
    public UgcOpponentDefendForm _oppo_defender_form = new UgcOpponentDefendForm();

    public UgcQueryBaseIslandDetailOk() {
    }

    internal override int Size {
      get {
        var _size = 0;
        _size += _oppo_defender_form.Size;
        return _size;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
      _oppo_defender_form.Pack(ps);
    }

    /// <summary>
    /// The form fills itself in place, so its lists already hold any entries added before a
    /// failure.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        if (!_oppo_defender_form.Unpack(ps)) {
          return false;
        }
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Empty body: zero bytes written or read.
  /// </summary>
  public class UgcQueryCultivateAndFormInfo: IProtoBody {
    public UgcQueryCultivateAndFormInfo() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }

  /// <summary>
  /// Two nested forms, a counted UgcCard2 list, and three castle fields, in that order on the wire.
  /// </summary>
  public class UgcQueryCultivateAndFormInfoOk: IProtoBody {
    /// <summary>
    /// A single nested object has no count prefix; its bytes are placed inline by its own Pack.
    /// </summary>
    public UgcAttackForm _attack_form = new UgcAttackForm();

    public UgcDefendForm _defend_form = new UgcDefendForm();

    public List<UgcCard2> _card_set = new List<UgcCard2>();

    public byte _castle_level;

    public uint _castle_exp;

    public bool _castle_flag;

    public UgcQueryCultivateAndFormInfoOk() {
    }

    /// <summary>
    /// Adds both nested forms' Size and every card's Size to 8 fixed bytes. Example: if the attack
    /// form's Size is A and the defend form holds 3 card ids and nothing else (15 bytes), an empty
    /// card list gives A + 15 + 8.
    /// </summary>
    internal override int Size {
      get {
        var _size = 0;
        _size += _attack_form.Size;
        _size += _defend_form.Size;
        for (var _i = 0; _i < _card_set.Count; ++_i) {
          _size += _card_set[_i].Size;
        }

        // _card_set_count: 2
        // _castle_level: 1
        // _castle_exp: 4
        // _castle_flag: 1
        _size += 8;

        return _size;
      }
    }

    /// <summary>
    /// The forms are written first with no length marker, so the reader finds _defend_form only by
    /// fully reading _attack_form.
    /// </summary>
    internal override void Pack(ProtoBodyStream ps) {
      _attack_form.Pack(ps);
      _defend_form.Pack(ps);
      ps.WriteUInt16((ushort)_card_set.Count);
      for (var _i = 0; _i < _card_set.Count; ++_i) {
        _card_set[_i].Pack(ps);
      }
      ps.WriteByte(_castle_level);
      ps.WriteUInt32(_castle_exp);
      ps.WriteBool(_castle_flag);
    }

    /// <summary>
    /// The defend form starts wherever the attack form's Unpack stopped, so any layout change
    /// inside UgcAttackForm shifts everything after it.
    /// </summary>
    internal override bool Unpack(ProtoBodyStream ps) {
      try {
        // Both forms are filled in place, and their lists, like _card_set, keep growing if the
        // same object is unpacked more than once.
        if (!_attack_form.Unpack(ps)) {
          return false;
        }
        if (!_defend_form.Unpack(ps)) {
          return false;
        }
        var _card_set_count = ps.ReadUInt16();
        for (var _i = 0; _i < _card_set_count; ++_i) {
          var _x = new UgcCard2();
          if (!_x.Unpack(ps)) {
            return false;
          }
          _card_set.Add(_x);
        }
        // The castle fields come after the card list, so they are reached only once every card has
        // decoded.
        _castle_level = ps.ReadByte();
        _castle_exp = ps.ReadUInt32();
        _castle_flag = ps.ReadBool();
      } catch (ProtoBodyStream.EosException) {
        return false;
      }
      return true;
    }
  }

  /// <summary>
  /// Empty body: Size 0, nothing written, and Unpack returns true.
  /// </summary>
  public class UgcQueryFightRecords: IProtoBody {
    public UgcQueryFightRecords() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }

  /// <summary>
  /// The same empty layout as UgcQueryFightRecords; on the wire the two bodies are identical, both
  /// zero bytes.
  /// </summary>
  public class UgcQueryFightRecords2: IProtoBody {
    public UgcQueryFightRecords2() {
    }

    internal override int Size {
      get {
        return 0;
      }
    }

    internal override void Pack(ProtoBodyStream ps) {
    }

    internal override bool Unpack(ProtoBodyStream ps) {
      return true;
    }
  }
}
#endregion
