// Stand-in for the game's logic server: the heroes area's part of the EnterWorld snapshot (the heroes
// themselves are put in by LogicHandlers.MyPlayerInfo2): the role's items, its equipment (in the bag,
// or in its hero's slots), its star souls (in the bag, or on their hero) and its head icon, from the
// role's data (PlayerStore.Heroes.cs).
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public partial class LogicHandlers
    {
        [FillsSnapshot]
        private void HeroesSnapshot(PlayerStore.Role _role, MyPlayerInfo2 _info)
        {
            foreach (KeyValuePair<int, int> item in _role.Items)
            {
                _info._other_item_set.Add(new OtherItem { _item_id = (ushort)item.Key, _quantity = (ushort)item.Value });
            }
            foreach (PlayerStore.Equip equip in _role.Equips)
            {
                EquipInfo e = new EquipInfo();
                e._inst_id = equip.InstId;
                e._item_id = (ushort)equip.ItemId;
                e._level = (byte)equip.Level;
                e._star = (byte)equip.Star;
                e._star_phase = (byte)equip.StarPhase;
                HeroInfo4 hero = _info._hero_set.Find(h => h._hero_id == equip.HeroId);
                if (hero == null)
                {
                    _info._equip_set.Add(e);
                }
                else
                {
                    hero._equips.Add(new EquipSlotInfo { _slot_idx = (byte)equip.Slot, _equip = e });
                }
            }
            foreach (PlayerStore.StarSoul soul in _role.StarSouls)
            {
                StarSoul2 s = new StarSoul2();
                s._inst_id = soul.InstId;
                s._item_id = (ushort)soul.ItemId;
                s._level = (byte)soul.Level;
                s._exp = soul.Exp;
                HeroInfo4 hero = _info._hero_set.Find(h => h._hero_id == soul.HeroId);
                (hero == null ? _info._star_souls : hero._star_soul_set).Add(s);
            }
            _info._icon = (byte)(_role.Icon != 0 ? _role.Icon : _role.RoleHeroId);
        }
    }
}
