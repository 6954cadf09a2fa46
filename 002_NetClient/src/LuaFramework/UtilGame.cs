using System.Collections.Generic;
using LuaInterface;

namespace LuaFramework
{
    /// <summary>
    /// Game helpers shared by C# and the Lua scripts: Lua tables, hero facts from the config
    /// tables, and the reports of novice-guide steps and payments to the PHP back end and the
    /// platform SDK.
    /// </summary>
    public static class UtilGame
    {
        /// <summary>
        /// A new empty table in the game's Lua state, for data handed to the scripts.
        /// </summary>
        public static LuaTable CreateLuaTable()
        {
            LuaState state = AppFacade.Instance.GetManager<LuaManager>("LuaManager").lua;
            LuaDLL.lua_newtable(state.L);
            int reference = LuaDLL.toluaL_ref(state.L);
            return new LuaTable(reference, state);
        }

        /// <summary>
        /// The hero an item gives (a hero card item's gain id).
        /// </summary>
        public static int GetHeroIdForItemId(int _itemId)
        {
            return RefUniformItem.GetRefdata(_itemId).gainId;
        }

        /// <summary>
        /// The star level a hero starts with; the table keeps it in tens (30 is 3 stars).
        /// </summary>
        public static int GetHeroStar(int _heroId)
        {
            RefHeroStar heroStar = RefHeroStar.GetRefData(_heroId);
            if (heroStar == null)
            {
                CatDebugger.LogError("UtilGame.GetHeroStar: no star data for hero " + _heroId);
                return 1;
            }
            return heroStar.starLv / 10;
        }

        public static string GetHeroName(int _heroId)
        {
            return GameMessage.GetLang(RefActor.GetRefData(_heroId).Name);
        }

        /// <summary>
        /// Reports a novice-guide step to the PHP back end (the guide statistics page _url).
        /// </summary>
        public static void SendNoviceStageStepToPHP(string _url, int _step)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
            dic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
            dic.Add("serverID", ThirdPlatformConfig.ServerID.ToString());
            dic.Add("content", StringUtil.StringBuild(ThirdPlatformConfig.AccountID, "|", ThirdPlatformConfig.PlayerID, "|", _step));
            // The post runs on its own; its answer is not needed.
            CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(_url, dic));
        }

        /// <summary>
        /// Reports a novice-guide step to the platform SDK's statistics (the FTUE event).
        /// </summary>
        public static void SendNoviceStageStepToSdk(int _step)
        {
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(
                (int)SDKStatisticalEvent.Statistical_FTUE,
                CONST.SPLIT_INFO, _step,
                CONST.SPLIT_INFO, ThirdPlatformConfig.AccountID,
                CONST.SPLIT_INFO, ThirdPlatformConfig.ServerID,
                CONST.SPLIT_INFO, ThirdPlatformConfig.ServerName));
        }

        /// <summary>
        /// Reports a completed payment to the platform SDK's statistics: price, diamonds and the
        /// product id.
        /// </summary>
        public static void SendPaySucceedToSdk(string _price, string _gemCount, string _goodId)
        {
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(
                (int)SDKStatisticalEvent.Statistical_PaySucceed,
                CONST.SPLIT_INFO, _price,
                CONST.SPLIT_INFO, _gemCount,
                CONST.SPLIT_INFO, _goodId,
                CONST.SPLIT_INFO, ThirdPlatformConfig.AccountID,
                CONST.SPLIT_INFO, ThirdPlatformConfig.ServerID));
        }

        /// <summary>
        /// Opens the notice board, a Lua window.
        /// </summary>
        public static void ShowNotice()
        {
            AppFacade.Instance.SendMessageCommand("UIMessage", "ActivityNotice");
        }
    }
}
