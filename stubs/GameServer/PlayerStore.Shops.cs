// Stand-in for the game's servers: the shops, luck draw and VIP part of a role's data (draw counts
// and free-draw times, the material draws, the goods of each shop with their buy counts and
// refreshes, the items the role holds from draws and purchases, the VIP gifts it bought), kept with
// the rest of players.json.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerStore
    {
        /// <summary>One good of a role's shop, as QueryShopInfoOk carries it.</summary>
        public class ShopGood
        {
            public int Id;
            public int ItemId;
            public uint Quantity;
            /// <summary>The currency's item id (1 diamond, 2 gold ...: the game's CurrencyType).</summary>
            public int Currency;
            /// <summary>GoodBuyLimit: 0 none, 1 once, 2 a day.</summary>
            public int Limit;
            public uint TotalTimes;
            public uint BuyTimes;
            /// <summary>The price of the first, second ... purchase; the last repeats.</summary>
            public List<uint> Prices = new List<uint>();
        }

        /// <summary>A role's shop: its goods, the refreshes bought today and when it restocks (Unix seconds).</summary>
        public class ShopState
        {
            public List<ShopGood> Goods = new List<ShopGood>();
            public int Refreshes;
            public long RestockAt;
        }

        public partial class Role
        {
            /// <summary>Luck draw counts: gold ten draws, gold single draws, diamond ten draws, diamond single draws.</summary>
            public int GoldTenDraws;
            public int GoldOnceDraws;
            public int DiamondTenDraws;
            public int DiamondOnceDraws;
            /// <summary>Free gold draws used on FreeGoldDay (a day number).</summary>
            public int TodayFreeGold;
            public long FreeGoldDay;
            /// <summary>When the next free gold / diamond draw is due (Unix seconds).</summary>
            public long GoldFreeAt;
            public long DiamondFreeAt;
            /// <summary>The material draws made, by draw kind (RefLuckDraw id: 4 weapon material, 5 UGC fragments).</summary>
            public Dictionary<int, int> MaterialDraws = new Dictionary<int, int>();
            /// <summary>The shops by shop id (the game's ShopType).</summary>
            public Dictionary<int, ShopState> Shops = new Dictionary<int, ShopState>();
            /// <summary>The VIP levels whose gift was bought.</summary>
            public List<int> VipGifts = new List<int>();
        }
    }
}
