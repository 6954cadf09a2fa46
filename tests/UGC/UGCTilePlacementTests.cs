using System.Collections.Generic;
using System.Reflection;
using Tests.Config;
using Tests.Hero;
using UnityEngine;
using Xunit;

namespace Tests.UGC
{
    // Laying traps out on a castle map, as the castle editor does through UGCMapModel's edit map
    // (UGCBaseEditMap): a trap covers its anchor cell, unit_x cells along the row and unit_z cells
    // down the column; every cell must be a free trap slot, and only the anchor lifts it again.
    [Collection("Engine")]
    public class UGCTilePlacementTests : IClassFixture<ShippedConfigData>, System.IDisposable
    {
        const int TrapId = 71;

        public UGCTilePlacementTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            // An L-shaped trap: two cells along the row, two down the column.
            HeroTableRows.Add("RefUGCTrap", ("id", CatMathUtil.UGCTrapRefDataId(TrapId, 1)), ("cardId", TrapId), ("level", 1),
                ("tileType", "TYPE_TRAP"), ("setNum", 3), ("unit_x", 2), ("unit_z", 2));
            // Only the UGC map model is registered (PersistentMgr.Init would build every model, and
            // some read activity tables that do not ship). The castle laid out is the guide castle at
            // position 1, level 1, so slots open at level 0 are usable.
            UGCMapModel model = new UGCMapModel();
            typeof(PersistentMgr).GetMethod("Register", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Singleton<PersistentMgr>.Instance, new object[] { model });
            model.SetUGCSceneOpponentInfoList(new List<UGCSceneOpponentInfo> { new UGCSceneOpponentInfo { mPosId = 1, mMapLevel = 1 } });
            model.RequestUGCOpponentDetail(1, null);
        }

        // The trap's row leaves the table and its cache again: the castle's card list in the tests
        // after this one reads every trap of the table.
        public void Dispose()
        {
            Singleton<CatConfigDataMgr>.Instance.Execute("delete from \"RefUGCTrap\" where \"id\" = ?", CatMathUtil.UGCTrapRefDataId(TrapId, 1));
            CatConfigDataBase<RefUGCTrap>.GetAll();
        }

        // 3 rows x 4 columns, index = row * 4 + column:
        //   A T T T     A attack HQ, D defend HQ, T trap slot, . nothing
        //   . T T .
        //   . T . D
        static UGCBaseEditMap NewMap()
        {
            UGCBuildingMapInfo map = ScriptableObject.CreateInstance<UGCBuildingMapInfo>();
            map.Initialize();
            map.mapRows = 3;
            map.mapColumns = 4;
            map.attackHeadquarters.index = 0;
            map.defendHeadquarters.index = 11;
            foreach (int slot in new[] { 1, 2, 3, 5, 6, 9 })
            {
                map.defendHeadquarters.traps.Add(new UGCBuildingMapInfo.UGCBuildingBase { type = UGC_BUILDING_TYPE.TYPE_TRAP, index = slot });
            }
            BoUGCItem items = new BoUGCItem(new List<int>(), new List<int>(), new List<int> { TrapId }, false);
            return new UGCBaseEditMap(map, 1, new List<ServerMapUnitData>(), items);
        }

        [Fact]
        public void TrapCoversItsCellsAndOnlyTheAnchorLiftsIt()
        {
            UGCBaseEditMap map = NewMap();

            // Anchor 3 reaches cell 4 (the row wraps) and 7, neither a trap slot.
            Assert.False(map.CanTileId(3, TrapId));
            Assert.True(map.Tile(1, TrapId));
            Assert.Equal(TrapId, map.GetTileBuildingId(2));
            Assert.Equal(TrapId, map.GetTileBuildingId(5));
            // Cells 2 and 5 are taken now, so no trap may start on them.
            Assert.False(map.CanTileId(2, TrapId));
            Assert.False(map.CanTileId(5, TrapId));

            Assert.Equal(-1, map.UnTile(5));
            Assert.Equal(TrapId, map.UnTile(1));
            Assert.True(map.CanTileId(5, TrapId));
        }
    }
}
