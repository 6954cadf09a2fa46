using Tests.Config;
using Xunit;

namespace Tests.Libs
{
    [Collection("Engine")]
    public class ConfigTableTests : IClassFixture<ShippedConfigData>
    {
        public ConfigTableTests(ShippedConfigData _data)
        {
            Tests.Core.PlayerData.OpenConfig(_data);
        }

        // A row written into the config database with SQL parameters reads back through the
        // game's table class (CatConfigDataBase over DataService and the SQLite layer): each column
        // into its field by the table's own reader, and kept for the next lookup. A missing id
        // gives the table's blank row.
        [Fact]
        public void AComboRowReadsBackThroughItsTable()
        {
            Singleton<CatConfigDataMgr>.Instance.Execute("insert or replace into RefComboCount (Id, stageSpriteKey, ReducePerSec, BuffValue) values (?, ?, ?, ?)", 30, "Combo_S", 1.5, 200);

            RefComboCount row = RefComboCount.GetRefData(30);
            Assert.Equal(30, row.Id);
            Assert.Equal("Combo_S", row.stageSpriteKey);
            Assert.Equal(1.5f, row.ReducePerSec);
            Assert.Equal(200, row.BuffValue);
            Assert.Same(row, RefComboCount.GetRefData(30));

            RefComboCount missing = RefComboCount.GetRefData(31);
            Assert.Equal(0, missing.Id);
            Assert.Null(missing.stageSpriteKey);
        }
    }
}
