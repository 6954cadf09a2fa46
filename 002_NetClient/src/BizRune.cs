using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HeroModule
{
    /// <summary>
    /// 符文业务
    /// The runes in the bag, what can be composed from them (RefRune lists the gold and the
    /// materials of one compose; a material may be a rune composed in turn), and the rune slots of
    /// a hero's current rank.
    /// </summary>
    public static class BizRune
    {
        /// <summary>
        /// Materials of materials are followed this deep at most, so a table that loops cannot hang.
        /// </summary>
        const int MaxComposeDepth = 8;

        public static int GetRuneCountById(int _runeId)
        {
            return Singleton<ItemManager>.Instance.GetItemNum(_runeId);
        }

        /// <summary>
        /// True when the bag holds _count of the rune, or the missing ones can be composed from the
        /// bag's materials (each material used once).
        /// </summary>
        public static bool HasRune(int _runeId, int _count = 1)
        {
            int _gold = 0;
            return TakeRune(_runeId, _count, new Dictionary<int, int>(), ref _gold, 0);
        }

        /// <summary>
        /// True when the bag holds every material of one compose of the rune.
        /// </summary>
        public static bool IsRuneCanCompose(int _runeId)
        {
            RefRune _refRune = RefRune.GetRefData(_runeId);
            if (_refRune.CostMaterialList.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < _refRune.CostMaterialList.Count; i++)
            {
                int _need = i < _refRune.CostCountList.Count ? _refRune.CostCountList[i] : 1;
                if (GetRuneCountById(_refRune.CostMaterialList[i]) < _need)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The gold the composes cost that make up what the bag lacks of _count runes, materials
        /// composed on the way included; 0 when the bag holds them.
        /// </summary>
        public static int CalculateComposeMomey(int _runeId, int _count)
        {
            int _gold = 0;
            TakeRune(_runeId, _count, new Dictionary<int, int>(), ref _gold, 0);
            return _gold;
        }

        /// <summary>
        /// Takes _count of the item from the bag as far as _used leaves it, and composes the rest;
        /// the gold of those composes is added to _gold.
        /// </summary>
        static bool TakeRune(int _itemId, int _count, Dictionary<int, int> _used, ref int _gold, int _depth)
        {
            int _usedCount;
            _used.TryGetValue(_itemId, out _usedCount);
            int _left = Mathf.Max(GetRuneCountById(_itemId) - _usedCount, 0);
            int _take = Mathf.Min(_left, _count);
            _used[_itemId] = _usedCount + _take;
            int _missing = _count - _take;
            if (_missing <= 0)
            {
                return true;
            }
            if (_depth >= MaxComposeDepth)
            {
                return false;
            }
            RefRune _refRune = RefRune.GetRefData(_itemId);
            if (_refRune.CostMaterialList.Count == 0)
            {
                return false;
            }
            _gold += _refRune.CostGold * _missing;
            bool _ok = true;
            for (int i = 0; i < _refRune.CostMaterialList.Count; i++)
            {
                int _need = (i < _refRune.CostCountList.Count ? _refRune.CostCountList[i] : 1) * _missing;
                if (!TakeRune(_refRune.CostMaterialList[i], _need, _used, ref _gold, _depth + 1))
                {
                    _ok = false;
                }
            }
            return _ok;
        }

        /// <summary>
        /// The rune inlaid in slot _slotIndex of the current hero, 0 for an empty slot.
        /// </summary>
        public static int GetRuneIdAtSlot(int _slotIndex)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return 0;
            }
            return RuneAtSlot(_hero, _slotIndex);
        }

        public static int GetRuneIdAtSlot(int _heroId, int _slotIndex)
        {
            DataHero _hero;
            if (!HeroModule.HeroPersistent.HeroDict.TryGetValue(_heroId, out _hero))
            {
                CatDebugger.LogError(string.Format("BizRune.GetRuneIdAtSlot => 英雄{0}不存在", _heroId));
                return 0;
            }
            return RuneAtSlot(_hero, _slotIndex);
        }

        static int RuneAtSlot(DataHero _hero, int _slotIndex)
        {
            if (_slotIndex < 0 || _slotIndex >= _hero.RuneIds.Count)
            {
                return 0;
            }
            return _hero.RuneIds[_slotIndex];
        }

        /// <summary>
        /// The rune the current hero's rank asks for in slot _index; 0 for a slot the rank has not
        /// unlocked.
        /// </summary>
        public static int GetRuneId(int _index)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneId => 当前英雄为空");
                return 0;
            }
            return RefRankInfo.GetRefData(_hero.hero_id, _hero.RankLevel.Value).GetRuneID(_index);
        }

        /// <summary>
        /// True when the current hero's level reaches the rune's NeedLevel.
        /// </summary>
        public static bool IsRuneCanInlay(int _runeId)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizRune.IsRuneCanInlay => 当前英雄为空");
                return false;
            }
            return RefRune.GetRefData(_runeId).NeedLevel <= _hero.Level.Value;
        }

        public static bool IsRuneCanInlay(int _heroId, int _runeId)
        {
            DataHero _hero;
            if (!HeroModule.HeroPersistent.HeroDict.TryGetValue(_heroId, out _hero))
            {
                CatDebugger.LogError(string.Format("BizRune.IsRuneCanInlay => 英雄{0}不存在", _heroId));
                return false;
            }
            return RefRune.GetRefData(_runeId).NeedLevel <= _hero.Level.Value;
        }

        /// <summary>
        /// 符文合成
        /// Composes one rune, sent for the current hero's window.
        /// </summary>
        public static void RuneCompose(int _runeId, Action<bool> _callBack)
        {
            DataHero _hero = HeroModule.HeroPersistent.CurrentHero.Value;
            if (_hero == null)
            {
                CatDebugger.LogError("BizRune.RuneCompose => 当前英雄为空");
                return;
            }
            _hero.RuneCompose(_runeId, _callBack);
        }
    }
}
