using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SQLite4Unity3d;
using UnityEngine;
using Xunit;

namespace Tests.Config
{
    // The config database and text tables as the game reads them: DataService finds and opens the
    // database file, D2TableMgr reads the text tables. Data folders are engine settings, so these
    // tests share the engine's collection.
    [Collection("Engine")]
    public class ConfigDataTests : IClassFixture<ShippedConfigData>, IDisposable
    {
        readonly ShippedConfigData data;
        readonly string savedRoot;

        public ConfigDataTests(ShippedConfigData data)
        {
            this.data = data;
            savedRoot = UnityEngine.Engine.DataRoot;
            UnityEngine.Engine.DataRoot = data.Root;
        }

        public void Dispose()
        {
            string local = Path.Combine(Application.persistentDataPath, data.DatabaseName);
            if (File.Exists(local)) File.Delete(local);
            UnityEngine.Engine.DataRoot = savedRoot;
        }

        // The game opens the shipped database from the data installed with it, and its tables
        // have their columns where the table classes' OnGetValue reads them.
        [Fact]
        public void TheGameOpensTheShippedDatabaseFromTheInstalledData()
        {
            DataService ds = new DataService(data.DatabaseName, false);
            try
            {
                Assert.Equal(Path.Combine(Application.streamingAssetsPath, data.DatabaseName), ds.Connection.DatabasePath);
                Assert.Equal(1, ds.Connection.ExecuteScalar<int>("select IsOpenDefault from RefFunctionOpen where Id = ?", 50));

                IntPtr stmt = SQLite3.Prepare2(ds.Connection.Handle, "select * from RefFunctionOpen");
                try
                {
                    Assert.Equal(17, SQLite3.ColumnCount(stmt));
                    Assert.Equal("TeamLevelNeed", SQLite3.ColumnName(stmt, 10));
                    Assert.Equal("EndPosY", SQLite3.ColumnName(stmt, 16));
                }
                finally
                {
                    SQLite3.Finalize(stmt);
                }
            }
            finally
            {
                ds.Close();
            }
        }

        // A copy in the local data folder (downloaded data) is opened before the installed one.
        [Fact]
        public void ALocalCopyComesBeforeTheInstalledDatabase()
        {
            string local = Path.Combine(Application.persistentDataPath, data.DatabaseName);
            File.Copy(Path.Combine(Application.streamingAssetsPath, data.DatabaseName), local, true);
            DataService ds = new DataService(data.DatabaseName, false);
            try
            {
                ds.Execute("update RefFunctionOpen set IsOpenDefault = ? where Id = ?", 0, 50);
                Assert.Equal(local, ds.Connection.DatabasePath);
                Assert.Equal(0, ds.Connection.ExecuteScalar<int>("select IsOpenDefault from RefFunctionOpen where Id = ?", 50));
            }
            finally
            {
                ds.Close();
            }
        }

        // With no database anywhere the game's open fails (CatConfigDataMgr stays not inited and
        // tries again), while the designer tools create a new file in the local data folder.
        [Fact]
        public void AMissingDatabaseFailsForTheGameAndIsCreatedForTheDesignerTools()
        {
            Assert.Throws<SQLite.SQLiteException>(() => new DataService("CatConfigData_none.unity3d", false));

            string created = Path.Combine(Application.persistentDataPath, "CatConfigData_designer.unity3d");
            DataService ds = new DataService("CatConfigData_designer.unity3d");
            try
            {
                Assert.True(ds.IsDone);
                Assert.True(File.Exists(created));
            }
            finally
            {
                ds.Close();
                File.Delete(created);
            }
            Assert.False(ds.IsDone);
        }

        // The shipped text tables read as rows keyed by their first column, cells by column name.
        [Fact]
        public void TheShippedTextTablesReadAsRowsByTheirFirstColumn()
        {
            Dictionary<string, Dictionary<string, string>> general = D2TableMgr.LoadTableByText("general", data.TextTable("general"), 2, 3);
            Assert.Equal("20", general["AccountNameMaxLength"]["Value"]);

            Dictionary<string, Dictionary<string, string>> lengths = D2TableMgr.LoadTableByText("languagestringlength", data.TextTable("languagestringlength"), 2, 3);
            Assert.Equal("12", lengths["NameBitLmit"]["EN"]);

            Dictionary<string, Dictionary<string, string>> text = D2TableMgr.LoadTableByText("prestage_language_EN", data.TextTable("prestage_language_EN"), 2, 3);
            Assert.Equal("Please wait...", text["PleaseWait"]["Content"]);
        }

        // Each key of the English text has its German row, with the same placeholders and markup,
        // since GetLang has no fall-back to English for a key the chosen language lacks.
        [Fact]
        public void TheGermanTextHoldsEachEnglishKeyWithItsPlaceholders()
        {
            Dictionary<string, Dictionary<string, string>> en = D2TableMgr.LoadTableByText("language_EN", data.TextTable("language_EN"), 2, 3);
            Dictionary<string, Dictionary<string, string>> de = D2TableMgr.LoadTableByText("language_DE", data.TextTable("language_DE"), 2, 3);
            Func<string, string> marks = s => string.Join(" ", Regex.Matches(s, @"\{\d+\}|<[^>]*>").Select(m => m.Value).OrderBy(v => v, StringComparer.Ordinal));
            Assert.Equal(en.Keys, de.Keys);
            foreach (KeyValuePair<string, Dictionary<string, string>> row in en)
            {
                Assert.NotEqual("", de[row.Key]["Content"]);
                Assert.True(marks(row.Value["Content"]) == marks(de[row.Key]["Content"]), row.Key);
            }
        }

        // The VIP shop's orange exchange panel counts the item its goods cost (RefGeneral
        // OrangeEquipShopItem), as held: the new role's diamonds.
        [Fact]
        public void TheOrangeExchangeCountsWhatItsGoodsCost()
        {
            using (new Tests.Shop.ShopSession(data, r => { }))
            {
                // The shipped general table, as the start loads it.
                foreach (Dictionary<string, string> row in D2TableMgr.LoadTableByText("general", data.TextTable("general"), 2, 3).Values)
                {
                    Singleton<RefDataMgr>.Instance.general[row["Key"]] = new RefGeneral { Key = row["Key"], Value = row["Value"] };
                }
                Singleton<GeneralDefine>.Instance.Init();
                VipShopBiz biz = new VipShopBiz(ExchangeType.OrangeEquip);
                List<int> goods;
                Assert.True(biz.TryGetOrangeEquip(0, out goods));
                Assert.Equal(RefEquipOrangeExchangeSet.GetRefData(goods[0]).CostItem, biz.exchangeCurrencyId);
                Assert.Equal(1000, Singleton<ItemManager>.Instance.GetItemNum(biz.exchangeCurrencyId));
                biz.Dispose();
            }
        }

        // Rules of the text form: notes above the name line, Windows line ends, blank lines and
        // rows with an empty key skipped, a short row's missing cells empty, a repeated key keeps
        // its first row.
        [Fact]
        public void TextTableRows()
        {
            string text = "notes\r\nstring\tint\r\nKey\tA\tB\r\nx\t1\t2\r\n\r\ny\t3\r\n\t9\t9\r\nx\t5\t6\r\n";
            Dictionary<string, Dictionary<string, string>> table = D2TableMgr.LoadTableByText("t", text, 2, 3);

            Assert.Equal(new[] { "x", "y" }, table.Keys);
            Assert.Equal("2", table["x"]["B"]);
            Assert.Equal("3", table["y"]["A"]);
            Assert.Equal("", table["y"]["B"]);
        }

        // A device set to a comma-decimal language reads the general table's decimals as shipped:
        // BossRewardFixEvent 0.2 is 0.2, not 2.
        [Fact]
        public void GeneralDecimalsReadTheSameInACommaCulture()
        {
            foreach (Dictionary<string, string> row in D2TableMgr.LoadTableByText("general", data.TextTable("general"), 2, 3).Values)
            {
                Singleton<RefDataMgr>.Instance.general[row["Key"]] = new RefGeneral { Key = row["Key"], Value = row["Value"] };
            }
            System.Globalization.CultureInfo saved = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(0.2f, RefGeneral.GetFloatValue("BossRewardFixEvent"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
