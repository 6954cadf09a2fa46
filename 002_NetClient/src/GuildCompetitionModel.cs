/*
 * Keeps the client's guild competition state and syncs it with the server in two ways: push
 * notifications registered in Init, and request/reply pairs. In each pair, a public method stores
 * the caller's callback and sends a request, and a private handler parses the reply and reports
 * through that callback. The stage query sets the current stage and rebuilds the guild list, the
 * own and enemy results, or the 30-entry cross-server table. One round's five slots are loaded by
 * the team-list query, and the join, exit and team-change pushes then patch them for that round
 * only.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using NetClient;

/// <summary>
/// Implements IPersistent. Init registers every push handler and the session hook, and Unit removes
/// the same set, so the two must stay paired when a handler is added or renamed.
/// </summary>
public class GuildCompetitionModel : IPersistent
{
        /// <summary>
        /// Looked up in Init from PersistentMgr, so it stays null until Init has run.
        /// </summary>
        private GuildModel guildModel = null;
        //===========服务器下发值===========
        //军团战赛季(越大越近期)
        public int competitionSeason { get; private set; }
        // 我一该对战的场次
        public int myBattleIndex { get; private set; }

        //是否进行自动导航
        public bool IsAuToNavigation;

        //===========服务器下发值===========
        //军团战对战信息
        List<GuildCompetitionAgainst> guildCompetitionAgainstList = new List<GuildCompetitionAgainst>();

        //军团战历史对战信息
        Dictionary<int, GuildCompetitionHistoricalAgainst> historicalAgainstDict = new Dictionary<int, GuildCompetitionHistoricalAgainst>();

        ///是否正在请求对战信息中
        private bool m_IsQuering = false;

        //军团战阶段
        GuildStageType stageType = GuildStageType.Null;
        //军团战活动阶段(第几阶段)
        int planStage = 0;
        //报名CD
        float applyCDTime;
        //排名CD
        float rankCDTime;
        //结果CD
        int resultCDTime;
        //战前准备CD
        int readyCDTime;
        //跨服阶段CD
        int crossServerTime;
        //自己军团战结果
        public GuildResult selfResult;
        //对战军团战结果
        public GuildResult enemyResult;

        //军团战结果类表
        List<int> guildResultList = new List<int>();

        //从服务器下发的当前显示的战斗轮数
        public int showBattleRround = 0;

        //当前战前准备的战斗轮数
        public int curbattleRround = 0;
        //当前显示编制的坑位
        public int curSlot = 0;
        int tempSlot = 0;

        //军团战本地战前准备信息
        List<GuildSlotInfo> guildSlotInfoList = new List<GuildSlotInfo>();

        //军团战战场信息
        List<GuildFightRecord> guildFightRecordList = new List<GuildFightRecord>();

        //新的军团战战场信息
        List<GuildFightRecord> warGlobalFightRecordList = new List<GuildFightRecord>();

        //新的军团战全服查询信息
        GuildWarGlobalInfo[] guildWarGlobalInfoList = new GuildWarGlobalInfo[30];

        /// <summary>
        /// Round number of the last team-list request. It becomes showBattleRround only when that
        /// request's reply is GuildFightTeamListOk, so a failed query leaves the previously shown
        /// round and its slots in place.
        /// </summary>
        int tempShowBattleRround = 0;

        /// <summary>
        /// Each field holds the callback of the latest call to one request method and is invoked by
        /// that request's reply handler. A second call before the reply arrives replaces the stored
        /// callback, so only the latest caller hears the result. Where a handler treats OpNg2, it
        /// shows a tip and does not invoke the callback.
        /// </summary>
        private System.Action<bool> guildFightEnrollJoin;
        private System.Action<bool> guildFightInfoQuery;
        private System.Action<bool> guildFightPrepareJoin;
        private System.Action<bool> guildFightPrepareExit;
        private System.Action<bool> guildFightTeamList;
        private System.Action<bool> saveHerosTeamCallBack;
        private System.Action<bool> guildFightRecordListCallBack;
        private System.Action<bool> guildFightMatchListCallBack;
        private System.Action<bool> guildFightRankListCallBack;

        //Rx-战斗结果状态
        public UniRx.ReactiveProperty<bool> fightStageChage = new UniRx.ReactiveProperty<bool>(false);

        /// <summary>
        /// Plan-stage numbers read from the general config in Init. IsInWarGlobalPrepare reports
        /// the prepare phase when planStage is one of them, which hides unplayed pairings in
        /// ClearUpWarGlobalFightRecordList.
        /// </summary>
        private List<int> guildWarRecordShowAll = new List<int>();

        /// <summary>
        /// Must run before any guild war push arrives, because the handlers below are attached only
        /// here. It also resets IsAuToNavigation to false on each call.
        /// </summary>
        public void Init ()
        {
                this.guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

                // Six push handlers are attached: stage marquee, slot join, slot exit, single
                // fight over, team change and layout prepare. Unit unregisters exactly these six.
                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightStageMarqueeNotify, GuildFightStageUpdate);

                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightPrepareJoinNotify, GuildFightPrepareJoin);

                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightPrepareExitNotify, GuildFightPrepareExitInform);

                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightOverNotify, GuildFightOver);

                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightTeamChangeNotify, GuildFightTeamChange);

                LogicSession.Instance.RegNotifyHandler(InCodes.GuildFightPrepareNotify, GuildFightPrepare);

                IsAuToNavigation = false;

                // Fires on every built session, reconnects included, and only clears isQuering, so
                // the query flag starts false on each new session.
                LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);
                // Loaded once here, so a config change takes effect only after Init runs again.
                guildWarRecordShowAll = RefGeneral.GetListValue<int>("GuildWarRecordShowAll");
        }

        /// <summary>
        /// 注销
        /// </summary>
        public void Unit ()
        {
                // Mirrors Init by removing each push handler and the session hook with the same
                // method groups that were registered there.
                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightStageMarqueeNotify, GuildFightStageUpdate);

                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightPrepareJoinNotify, GuildFightPrepareJoin);

                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightPrepareExitNotify, GuildFightPrepareExitInform);

                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightOverNotify, GuildFightOver);

                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightTeamChangeNotify, GuildFightTeamChange);

                LogicSession.Instance.UnregNotifyHandler(InCodes.GuildFightPrepareNotify, GuildFightPrepare);

                LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);

                // Leaves the 5v5 fight queue on every Unit, whether or not a prepare-join reply
                // had put this client in it.
                Singleton<PersistentMgr>.Instance.GetInterface<GuildWar5V5Model>()
                                        .LeaveFightQueue();

                // Only the local player's round and slot are reset. Lists, results and stage data
                // are kept through Unit.
                Clean();
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clean ()
        {
                // Clears the local player's placement but none of the lists. Also called when a
                // FightResult stage arrives, and by Unit.
                curbattleRround = 0;
                curSlot = 0;
        }

	 /// <summary>
	 /// 当前的军团战对阵表
	 /// </summary>
	 /// <returns></returns>
        public List<GuildCompetitionAgainst> GetCompetitionAgainstList ()
        {
                // Returns the field itself, not a copy. The rank-list, enrolment and stage-query
                // replies clear and refill it in place, so a caller holding the reference sees
                // those rebuilds.
                return guildCompetitionAgainstList;
        }

        /// <summary>
        /// Nothing in this class sets the flag to true; callers own it. OnReconnected forces it
        /// back to false whenever a session is built.
        /// </summary>
        public bool isQuering
        {
                get { return m_IsQuering; }
                set { m_IsQuering = value; }
        }

        public GuildStageType StageType
        {
                get { return stageType; }
        }

        /// <summary>
        /// Plan stage from the last successful stage query. IsInWarGlobalPrepare compares it
        /// against the configured list.
        /// </summary>
        public int PlanStage
        {
                get { return planStage; }
        }

        public float ApplyCDTime
        {
                get { return applyCDTime; }
        }

        public float RankCDTime
        {
                get { return rankCDTime; }
        }

        /// <summary>
        /// Unlike ApplyCDTime and RankCDTime, these three countdowns can be written from outside.
        /// The next stage query of the matching type overwrites them again.
        /// </summary>
        public int ResultCDTime
        {
                get { return resultCDTime; }
                set { resultCDTime = value; }
        }

        public int ReadyCDTime
        {
                get { return readyCDTime; }
                set { readyCDTime = value; }
        }

        public int CrossServerTime
        {
                get { return crossServerTime; }
                set { crossServerTime = value; }
        }

        /// <summary>
        /// Returns selfResult as it stands. Its count list is changed by the join and exit pushes
        /// between stage queries.
        /// </summary>
        public GuildResult SelfResult
        {
                get { return selfResult; }
        }

        public GuildResult EnemyResult
        {
                get { return enemyResult; }
        }

        /// <summary>
        /// One entry per squad at index squad id minus 1. GuildFightOver writes 1 for a win and 2
        /// for a loss over the three zeros laid down by the FightInfo stage, and the FightResult
        /// stage refills the list from the server's result array.
        /// </summary>
        public List<int> GuildResultList
        {
                get { return guildResultList; }
        }

        /// <summary>
        /// After a successful team-list reply this always holds five slots numbered 1 to 5; before
        /// the first such reply it is empty. Pushes edit the entries in place.
        /// </summary>
        public List<GuildSlotInfo> GuildSlotInfoList
        {
                get { return guildSlotInfoList; }
        }

        /// <summary>
        /// Shared by the match-list and record-list replies, so whichever reply came last decides
        /// the contents. Match-list records carry only names and rank.
        /// </summary>
        public List<GuildFightRecord> GuildFightRecordList
        {
                get { return guildFightRecordList; }
        }

        /// <summary>
        /// Changes only when ClearUpWarGlobalFightRecordList rebuilds it from the cross-server
        /// table.
        /// </summary>
        public List<GuildFightRecord> WarGlobalFightRecordList
        {
                get { return warGlobalFightRecordList; }
        }

        /// <summary>
        /// Fixed at 30 entries. Entry k-1 holds the server row whose first column is k, and the
        /// CrossServer stage resets every entry before filling.
        /// </summary>
        public GuildWarGlobalInfo[] GuildWarGlobalInfoList
        {
                get { return guildWarGlobalInfoList; }
        }

        /// <summary>
        /// Round whose slots are in GuildSlotInfoList. Slot pushes compare their squad id with it,
        /// and prepare-join requests send it.
        /// </summary>
        public int ShowBattleRround
        {
                get { return showBattleRround; }
        }

        public int CurbattleRround
        {
                get { return curbattleRround; }
        }

        public int CurSlot
        {
                get { return curSlot; }
        }

        /// <summary>
        /// 更具索引获取军团战跨服大区的战旗
        /// </summary>
        /// <param name="_index"></param>
        /// <returns></returns>
        public GuildWarGlobalInfo IsShowEightFlag ( int _index )
        {
                // Groups indexes 1 to 16 in fours and picks entries 24 to 27 of the table, so
                // index 6 falls in 5..8 and returns entry 25. Any index outside 1..16, including
                // 0, returns entry 29.
                if ( _index >= 1 && _index <= 4 )
                        return guildWarGlobalInfoList[24];
                if ( _index > 4 && _index <= 8 )
                        return guildWarGlobalInfoList[25];
                if ( _index > 8 && _index <= 12 )
                        return guildWarGlobalInfoList[26];
                if ( _index > 12 && _index <= 16 )
                        return guildWarGlobalInfoList[27];
                return guildWarGlobalInfoList[29];
        }

        /// <summary>
        /// Indexes 1 to 8 return entry 28. Everything else returns entry 29, the same fallback as
        /// IsShowEightFlag.
        /// </summary>
        public GuildWarGlobalInfo IsShowFowerFlag ( int _index )
        {
                if ( _index >= 1 && _index <= 8 )
                        return guildWarGlobalInfoList[28];
                return guildWarGlobalInfoList[29];
        }

        /// <summary>
        /// 获得当前军团战阶段CD时间
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetCurStageTime ( GuildStageType type )
        {
                // Maps a stage type to the countdown its last stage query stored. The int
                // countdowns are widened to float.
                switch ( type )
                {
                case GuildStageType.ApplyInfo:
                        return applyCDTime;
                case GuildStageType.RankList:
                        return rankCDTime;
                case GuildStageType.FightResult:
                        return resultCDTime;
                case GuildStageType.FightInfo:
                        return readyCDTime;
                case GuildStageType.CrossServer:
                        return crossServerTime;
                }
                // Null, and any other type without a countdown, yields 0.
                return 0;
        }

        /// <summary>
        /// Builds a display name from a numeric server id. The label prefix depends on the platform
        /// access type and, in the default branch, on which block of 10000 ids holds the id. Every
        /// branch shortens the number the same way: when its text is longer than three characters,
        /// the first two characters are dropped.
        /// </summary>
        public string GetSeverName ( int _severIDNum )
        {
                // Read on every call, so the result follows the current platform config.
                ThirdPlatformAccessType accessType = Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType();
                string serverName = string.Empty;
                string fwq = GameMessage.GetLang("ServerTag");
                string sever = string.Empty;
                switch ( accessType )
                {
                case ThirdPlatformAccessType.DranoNexAppStoreForIOS:
                case ThirdPlatformAccessType.DranoNexGoogleForAOS:
                        // 服务器信息.例如:服1234
                        sever = (_severIDNum + 10000).ToString();
                        if ( sever.Length > 3 ) sever = sever.Substring(2);
                        serverName = StringUtil.StringBuild(fwq, sever);
                        break;
                // The China access types use the same formatting as the two cases above: add
                // 10000, then drop the first two characters.
                case ThirdPlatformAccessType.CNMJAppStoreForIOS:// CN
		     case ThirdPlatformAccessType.CN9377SDKForIOS:
		     case ThirdPlatformAccessType.CN9377SDKForAOS:
		     case ThirdPlatformAccessType.CN360SDKForAOS:
		     case ThirdPlatformAccessType.CNTapTapForAOS:
		     case ThirdPlatformAccessType.CNYingYongBaoForAOS:
		     case ThirdPlatformAccessType.CNUCForAOS:
		     case ThirdPlatformAccessType.CN9377TapTapSDKForAOS:
                        sever = (_severIDNum + 10000).ToString();
                        if ( sever.Length > 3 ) sever = sever.Substring(2);
                        serverName = StringUtil.StringBuild(fwq, sever);
                        break;
                default:
                        // 港澳台服务器信息.例:SEA服-1234
                        if ( _severIDNum >= 20001 && _severIDNum <= 30000 )
                        {
                                // Ids in this range are used as they are: 20001 becomes 001, with
                                // the SEA tag in front.
                                sever = _severIDNum.ToString();
                                if ( sever.Length > 3 ) sever = sever.Substring(2);
                                serverName = StringUtil.StringBuild(GameMessage.GetLang("ServerTagSEA"), fwq, sever);
                        }
                        else if ( _severIDNum >= 30001 && _severIDNum <= 40000 )
                        {
                                // Ids 30001 to 30003 keep the RU key. From 30004 on, the key
                                // switches to the RUW one and 3 is subtracted first, so 30005
                                // becomes 30002 and then 002.
                                sever = _severIDNum.ToString();
                                int serNumber = -1;
                                int.TryParse(sever, out serNumber);
                                string RuServerKey = "ServerTagRU";
                                if ( serNumber != -1 && serNumber >= 30004 )
                                {
                                        RuServerKey = "ServerTagRUW";
                                        serNumber -= 3;
                                        sever = serNumber.ToString();
                                }
                                if ( sever.Length > 3 ) sever = sever.Substring(2);
                                serverName = StringUtil.StringBuild(GameMessage.GetLang(RuServerKey), fwq, sever);
                        }
                        else if ( _severIDNum >= 10001 && _severIDNum <= 20000 )
                        {
                                // 韩服服务器信息.例:KR服-1234
                                sever = (_severIDNum).ToString();
                                // Ids in this range are also used without an offset: 10001 gives
                                // 001.
                                if ( sever.Length > 3 ) sever = sever.Substring(2);
                                serverName = StringUtil.StringBuild(GameMessage.GetLang("ServerTagKR"), fwq, sever);
                        }
                        else if ( _severIDNum >= 1 && _severIDNum <= 10000 )
                        {
                                // TW服务器信息.例:TW服-1234
                                sever = (_severIDNum + 10000).ToString();
                                // Ids 1 to 10000 get 10000 added first: 1 becomes 10001 and then
                                // 001, while 10000 becomes 20000 and then 000.
                                if ( sever.Length > 3 ) sever = sever.Substring(2);
                                serverName = StringUtil.StringBuild(GameMessage.GetLang("ServerTagTW"), fwq, sever);
                        }
                        else
                        {
                                // 服务区域未知，使用默认区服显示
                                sever = (_severIDNum + 10000).ToString();
                                // Ids outside the four ranges, such as 0 or anything above 40000,
                                // get only the plain server tag: 0 becomes 10000 and then 000.
                                if ( sever.Length > 3 ) sever = sever.Substring(2);
                                serverName = StringUtil.StringBuild(fwq, sever);
                        }
                        break;
                }
                return serverName;
        }
        /// <summary>
        /// Registered as the session-built hook in Init. It only clears isQuering.
        /// </summary>
        private void OnReconnected ()
        {
                this.isQuering = false;
        }

        /// <summary>
        /// 阵型准备或者取消准备信息布局变化推送
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightPrepare(ProtoRecv _protoRecv)
        {
                // The push body is not read; any layout change just sets fightStageChage to true.
                // A UniRx ReactiveProperty skips assignments equal to its current value, so a
                // repeat push while the property is already true does not notify subscribers
                // again.
                fightStageChage.Value = true;
                
        }
        /// <summary>
        /// 阵型编制变化推送
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightTeamChange ( ProtoRecv _protoRecv )
        {
                GuildFightTeamChangeNotify req = new GuildFightTeamChangeNotify();
                _protoRecv.UnPack<GuildFightTeamChangeNotify>(req);

                // Ignored unless its squad id equals the round whose slots are loaded. The slot is
                // found by slot number, its power and heroes are replaced, and the UI gets that
                // slot. If no slot matches, no message is sent.
                if ( req._squad_id == showBattleRround )
                {
                        for ( int i = 0; i < guildSlotInfoList.Count; i++ )
                        {
                                if ( guildSlotInfoList[i].slot == req._slot )
                                {
                                        guildSlotInfoList[i].fightPower = ( int ) req._power;
                                        // Cleared before refilling, so the hero list ends up
                                        // exactly as pushed, or empty if the push carries no
                                        // heroes.
                                        guildSlotInfoList[i].info.Clear();
                                        for ( int j = 0; j < req._heros.Count; j++ )
                                        {
                                                GuildSlotHeroInfo _guildSlotHeroInfo = new GuildSlotHeroInfo(); 
                                                _guildSlotHeroInfo.hero_id = req._heros[j]._hero_id;
                                                _guildSlotHeroInfo.level = req._heros[j]._level;
                                                _guildSlotHeroInfo.star = req._heros[j]._star;
                                                _guildSlotHeroInfo.rank = req._heros[j]._rank;
                                                guildSlotInfoList[i].info.Add(_guildSlotHeroInfo);
                                        }
		                        WinMsg.SendMsg(WinMsgType.GuildFightTeamChange, guildSlotInfoList[i]);
                                        break;
                                }
                        }
                }
        }

        /// <summary>
        /// 军团战一场比赛结束推送
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightOver ( ProtoRecv _protoRecv )
        {
                // Sets the result of one squad: squad id n writes index n-1 of guildResultList.
                // With the three zeros from the FightInfo stage, a loss for squad 2 turns [0,0,0]
                // into [0,2,0]. A squad id outside the list leaves it unchanged.
                GuildFightOverNotify req = new GuildFightOverNotify();
                _protoRecv.UnPack<GuildFightOverNotify>(req);
                for ( int i = 0; i < guildResultList.Count; i++ )
                {
                        if ( req._squad_id - 1 == i )
                        {
                                int _BattleFieldResultOwnerStatus = req._win ? 1 : 2;
                                guildResultList[i] = _BattleFieldResultOwnerStatus;
                                break;
                        }
                }
                // Sent even when no entry was changed.
                WinMsg.SendMsg(WinMsgType.GuildFightOver);
        }

        /// <summary>
        /// Stage ids whose marquee text takes the pushed content as an argument. Other ids use the
        /// localized key alone.
        /// </summary>
        bool IsNotificationWin ( int _id )
        {
                return _id == 9 || //  团体赛赛程通知
                       _id == 18 || //  隔离区最终排名通知
                       _id == 20; //  升级决赛排名结果通知
        }

        /// <summary>
        /// 军团战阶段状态变化推送
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightStageUpdate ( ProtoRecv _protoRecv )
        {
                // The UI message goes out before the push is unpacked and before the chat line
                // below is built.
                WinMsg.SendMsg(WinMsgType.GuildFightStageUpdate);
                GuildFightStageMarqueeNotify req = new GuildFightStageMarqueeNotify();
                _protoRecv.UnPack<GuildFightStageMarqueeNotify>(req);

                // Looks up the stage row for the pushed stage. A row id of 0 posts nothing to
                // chat.
                RefGuildWarStage refData = RefGuildWarStage.GetRefData(req._stage);
                if ( refData.id != 0 )
                {
                        // 构建聊天的广播内容
                        string content = string.Empty;

                        if ( refData.id == 32 ) // 跨服实时播报预赛新排名的特殊处理
                        {
                                // For this stage the content is "serverId,value": the server id is
                                // turned into a display name through GetSeverName, and the second
                                // part is passed as it is. With fewer than two parts the content
                                // stays empty, and an empty system chat line is still posted.
                                string[] proResult = req._content.Split(',');
                                if ( proResult != null && proResult.Length >= 2 )
                                {
                                        int serverID = -1;
                                        int.TryParse(proResult[0], out serverID);
                                        if ( serverID != -1 )
                                                content = GameMessage.GetLang(refData.notificationKey, GetSeverName(serverID), proResult[1]);
                                }
                        }
                        else
                                content = IsNotificationWin(refData.id) ?
                                          GameMessage.GetLang(refData.notificationKey, req._content.Replace(",", "、")) : GameMessage.GetLang(refData.notificationKey);

                        // 构建聊天数据
                        ChatData addChatData = new ChatData(ChatType.GuildSysChat, content);
                        // 取得聊天Model对象，发送消息
                        var chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
                        // Posted as a guild system chat line through ChatModel, which is looked up
                        // again on each push.
                        chatModel.ReceiveSysChat(addChatData);
                }
        }

        /// <summary>
        /// 队员准备布阵通知
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightPrepareJoin ( ProtoRecv _protoRecv )
        {
                // The push carries the squad, slot, player, power and heroes of the joiner.
                GuildFightPrepareJoinNotify _GuildFightPrepareJoinNotify = new GuildFightPrepareJoinNotify();
                _protoRecv.UnPack<GuildFightPrepareJoinNotify>(_GuildFightPrepareJoinNotify);
                // Adds one to the joined count of the squad in selfResult, at index squad id minus
                // 1, clamped to 0..5. It runs for every squad, not only the loaded round. Example:
                // counts [4,5,0] with squad 2 stay [4,5,0], because 6 clamps back to 5.
                if ( selfResult.count != null && selfResult.count.Count >= _GuildFightPrepareJoinNotify._squad_id )
                        selfResult.count[_GuildFightPrepareJoinNotify._squad_id - 1] = Mathf.Clamp(selfResult.count[_GuildFightPrepareJoinNotify._squad_id - 1] + 1, 0, 5);
                // Only the loaded round's slots are patched. Other rounds are only counted above.
                if ( _GuildFightPrepareJoinNotify._squad_id == showBattleRround )
                {
                        for ( int i = 0; i < guildSlotInfoList.Count; i++ )
                        {
                                // The slot is matched by slot number and fully overwritten with
                                // the joiner's name, id, power and heroes.
                                if ( guildSlotInfoList[i].slot == _GuildFightPrepareJoinNotify._slot )
                                {
                                        guildSlotInfoList[i]._name = _GuildFightPrepareJoinNotify._name;
                                        guildSlotInfoList[i].player_id = ( int ) _GuildFightPrepareJoinNotify._player_id;
                                        guildSlotInfoList[i].fightPower = ( int ) _GuildFightPrepareJoinNotify._power;
                                        guildSlotInfoList[i].info.Clear();
                                        for ( int j = 0; j < _GuildFightPrepareJoinNotify._heros.Count; j++ )
                                        {
                                                GuildSlotHeroInfo _guildSlotHeroInfo = new GuildSlotHeroInfo();
                                                _guildSlotHeroInfo.hero_id = _GuildFightPrepareJoinNotify._heros[j]._hero_id;
                                                _guildSlotHeroInfo.level = _GuildFightPrepareJoinNotify._heros[j]._level;
                                                _guildSlotHeroInfo.star = _GuildFightPrepareJoinNotify._heros[j]._star;
                                                _guildSlotHeroInfo.rank = _GuildFightPrepareJoinNotify._heros[j]._rank;
                                                guildSlotInfoList[i].info.Add(_guildSlotHeroInfo);
                                        }
                                        // When the joiner is the local player, the loaded round
                                        // and this slot become the player's current placement,
                                        // read through CurbattleRround and CurSlot.
                                        if ( ( int ) _GuildFightPrepareJoinNotify._player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value )
                                        {
                                                curbattleRround = showBattleRround;
                                                curSlot = _GuildFightPrepareJoinNotify._slot;
                                        }
                                        break;
                                }
                        }
                }
                // The UI receives the unpacked push for every squad, loaded or not.
                WinMsg.SendMsg(WinMsgType.GuildFightPrepareJoin, _GuildFightPrepareJoinNotify);
        }

        /// <summary>
        /// 将队员撤销布阵通知
        /// </summary>
        /// <param name="_protoRecv"></param>
        private void GuildFightPrepareExitInform ( ProtoRecv _protoRecv )
        {
                GuildFightPrepareExitNotify _GuildFightPrepareExitNotify = new GuildFightPrepareExitNotify();
                _protoRecv.UnPack<GuildFightPrepareExitNotify>(_GuildFightPrepareExitNotify);
                // Mirror of the join count: one is subtracted for the squad, and the result is
                // clamped at 0.
                if ( selfResult.count != null && selfResult.count.Count >= _GuildFightPrepareExitNotify._squad_id )
                        selfResult.count[_GuildFightPrepareExitNotify._squad_id - 1] = Mathf.Clamp(selfResult.count[_GuildFightPrepareExitNotify._squad_id - 1] - 1, 0, 5);
                if ( _GuildFightPrepareExitNotify._squad_id == showBattleRround )
                {
                        for ( int i = 0; i < guildSlotInfoList.Count; i++ )
                        {
                                // Unlike the join, the slot is found by player id, and the first
                                // slot held by that player is emptied.
                                if ( guildSlotInfoList[i].player_id == _GuildFightPrepareExitNotify._player_id )
                                {
                                        guildSlotInfoList[i]._name = string.Empty;
                                        guildSlotInfoList[i].info.Clear();
                                        guildSlotInfoList[i].player_id = 0;
                                        guildSlotInfoList[i].fightPower = 0;
                                        break;
                                }
                        }
                }
                // Checked outside the round test, so the local player's placement is cleared even
                // when the exit is for a round that is not loaded.
                if ( ( int ) _GuildFightPrepareExitNotify._player_id == Singleton<CharacterMgr>.Instance.PlayerId.Value )
                {
                        curbattleRround = 0;
                        curSlot = 0;
                }
                WinMsg.SendMsg(WinMsgType.GuildFightPrepareExitInform, _GuildFightPrepareExitNotify);
        }

        /// <summary>
        /// Rebuilds WarGlobalFightRecordList from the 30-entry table by pairing neighbours. Walking
        /// i down from 29 to 1 and acting only on odd i gives the pairs (28,29), (26,27) and so on
        /// down to (0,1), fifteen in all, added in that order.
        /// </summary>
        public void ClearUpWarGlobalFightRecordList ()
        {
                warGlobalFightRecordList.Clear();
                for ( int i = guildWarGlobalInfoList.Length - 1; i > 0; i-- )
                {
                        if ( i % 2 != 0 )
                        {
                                // A pair with no guild id in either entry is skipped.
                                if ( guildWarGlobalInfoList[i].guildeID == 0 && guildWarGlobalInfoList[i - 1].guildeID == 0 )
                                        continue;
			     // 预赛阶段, 未开打的对局不显示 
                                if ( IsInWarGlobalPrepare() && guildWarGlobalInfoList[i - 1].score < 2 && guildWarGlobalInfoList[i].score < 2 )
                                        continue;

                                // The record gets the odd entry's index, with the even entry
                                // passed before the odd one. For the last pair that means entries
                                // 0 and 1, and the index stored in entry 1.
                                GuildFightRecord _GuildWarGlobalInfo = new GuildFightRecord(guildWarGlobalInfoList[i].index, guildWarGlobalInfoList[i - 1], guildWarGlobalInfoList[i]);
                                warGlobalFightRecordList.Add(_GuildWarGlobalInfo);
                        }
                }
        }

        /// <summary>
        /// True when the current plan stage is one of the config values loaded in Init. With an
        /// empty config list it is never true.
        /// </summary>
        public bool IsInWarGlobalPrepare ()
        {
                return guildWarRecordShowAll.Contains(planStage);
        }
        /// <summary>
        /// Requests the ranking list. The ok reply replaces guildCompetitionAgainstList.
        /// </summary>
        public void QueryGuildFightRankList ( System.Action<bool> _callBack )
        {
                guildFightRankListCallBack = _callBack;
                ProtoSender.Send_GuildFightRankList(QueryGuildFightRankListCallBack);
        }
        /// <summary>
        /// OpNg reports false, and the ok reply carries JSON rows. Any other InCode leaves both the
        /// state and the callback untouched.
        /// </summary>
        private void QueryGuildFightRankListCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightRankListCallBack != null )
                                        guildFightRankListCallBack(false);
                                CatDebugger.Log("查询排行榜失败");
                        }
                        break;
                case InCodes.GuildFightRankListOk:
                        {
                                GuildFightRankListOk req = new GuildFightRankListOk();
                                _protoRecv.UnPack<GuildFightRankListOk>(req);
                                // Rows are arrays read by position: column 0 is the order, 1 the
                                // guild id, 2 the name and 6 the score. The columns in between are
                                // not read.
                                JsonData resultData = JsonMapper.ToObject<JsonData>(req._data_json);
                                // 请求邀请列表结果
                                guildCompetitionAgainstList.Clear();
                                // The list has already been cleared, so a reply whose JSON is not
                                // an array leaves it empty and still reports true.
                                if ( resultData.IsArray )
                                {
                                        for ( int i = 0; i < resultData.Count; i++ )
                                        {
                                                GuildCompetitionAgainst _GuildCompetitionAgainst = default(GuildCompetitionAgainst);
                                                // TryParse writes 0 when a cell is not an integer,
                                                // so a bad cell gives an order, id or score of 0
                                                // rather than an error.
                                                int.TryParse(resultData[i][0].ToString(), out _GuildCompetitionAgainst.order);
                                                int.TryParse(resultData[i][1].ToString(), out _GuildCompetitionAgainst.guildId); // guild_id
                                                _GuildCompetitionAgainst.guildName = resultData[i][2].ToString(); // 名称
                                                int.TryParse(resultData[i][6].ToString(), out _GuildCompetitionAgainst.score); // 积分
                                                guildCompetitionAgainstList.Add(_GuildCompetitionAgainst);
                                        }
                                }
                                if ( guildFightRankListCallBack != null )
                                        guildFightRankListCallBack(true);
                        }
                        break;
                }
        }
        /// <summary>
        /// Requests the current pairings. The reply replaces guildFightRecordList, which the
        /// record-list query also fills.
        /// </summary>
        public void QueryGuildFightMatchList ( System.Action<bool> _callBack )
        {
                guildFightMatchListCallBack = _callBack;
                ProtoSender.Send_GuildFightMatchListQuery(QueryGuildFightMatchListQueryCallBack);
        }
        private void QueryGuildFightMatchListQueryCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightMatchListCallBack != null )
                                        guildFightMatchListCallBack(false);
                                CatDebugger.Log("查询当前对战信息失败");
                        }
                        break;
                case InCodes.GuildFightMatchListQueryOk:
                        {
                                GuildFightMatchListQueryOk req = new GuildFightMatchListQueryOk();
                                _protoRecv.UnPack<GuildFightMatchListQueryOk>(req);
                                guildFightRecordList.Clear();
                                // Walks the reply backwards but stores rank as position plus one,
                                // so with three matches the list holds ranks 3, 2 and 1 in that
                                // order.
                                for ( int i = req._list.Count - 1; i >= 0; i-- )
                                {
                                        GuildFightRecord _GuildFightRecord = default(GuildFightRecord);
                                        _GuildFightRecord.bluename = req._list[i]._blue_name;
                                        _GuildFightRecord.redname = req._list[i]._red_name;
                                        _GuildFightRecord.rank = i + 1;
                                        guildFightRecordList.Add(_GuildFightRecord);
                                }
                                if ( guildFightMatchListCallBack != null )
                                        guildFightMatchListCallBack(true);
                        }
                        break;
                }
        }
        /// <summary>
        /// Requests the fight records. The reply replaces the same guildFightRecordList that the
        /// match-list query fills.
        /// </summary>
        public void QueryGuildFightRecordList ( System.Action<bool> _callBack )
        {
                guildFightRecordListCallBack = _callBack;
                ProtoSender.Send_GuildFightRecordList(QueryGuildFightRecordListCallBack);
        }
        private void QueryGuildFightRecordListCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightRecordListCallBack != null )
                                        guildFightRecordListCallBack(false);
                                CatDebugger.Log("查询对战信息失败");
                        }
                        break;
                case InCodes.GuildFightRecordListOk:
                        {
                                GuildFightRecordListOk req = new GuildFightRecordListOk();
                                _protoRecv.UnPack<GuildFightRecordListOk>(req);
                                // Walks the reply backwards exactly like the match-list handler,
                                // so the last server entry comes first with the highest rank.
                                guildFightRecordList.Clear();
                                for ( int i = req._list.Count - 1; i >= 0; i-- )
                                {
                                        GuildFightRecord _GuildFightRecord = default(GuildFightRecord);
                                        _GuildFightRecord.bluename = req._list[i]._blue_name;
                                        _GuildFightRecord.redname = req._list[i]._red_name;
                                        // The result text "a:b" gives the red result from the
                                        // first part and the blue result from the second, so "2:1"
                                        // sets red 2 and blue 1. Text without a colon leaves both
                                        // at their default.
                                        string[] result = req._list[i]._result.Split(':');
                                        if ( result.Length >= 2 )
                                        {
                                                int.TryParse(result[0], out _GuildFightRecord.redresult);
                                                int.TryParse(result[1], out _GuildFightRecord.blueresult);
                                        }
                                        _GuildFightRecord.stage = req._list[i]._stage;
                                        _GuildFightRecord.eventid = ( int ) req._list[i]._event_id;
                                        _GuildFightRecord.rank = i + 1;
                                        guildFightRecordList.Add(_GuildFightRecord);
                                }
                                if ( guildFightRecordListCallBack != null )
                                        guildFightRecordListCallBack(true);
                        }
                        break;
                }
        }
        /// <summary>
        /// Saves the attacker team for the 5v5 guild war through BattleTeamMgr, which reports
        /// through SaveHerosTeamCallBack.
        /// </summary>
        public void SaveHerosTeam ( System.Action<bool> _callBack )
        {
                saveHerosTeamCallBack = _callBack;
                Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.GuildWar5V5, EDungeonTeamType.Attacker, SaveHerosTeamCallBack);
        }
        /// <summary>
        /// Public because it is handed to BattleTeamMgr as the completion callback. Calling it
        /// directly just forwards the flag to the stored callback.
        /// </summary>
        public void SaveHerosTeamCallBack ( bool _isOk )
        {
                if ( saveHerosTeamCallBack != null )
                        saveHerosTeamCallBack(_isOk);
        }
        /// <summary>
        /// Sends the enrolment request. Success replaces the application countdown and the guild
        /// list.
        /// </summary>
        public void QueryGuildFightEnrollJoin ( System.Action<bool> _callBack )
        {
                guildFightEnrollJoin = _callBack;
                ProtoSender.Send_GuildFightEnrollJoin(QueryGuildFightEnrollJoinCallBack);
        }
        private void QueryGuildFightEnrollJoinCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                // OpNg2 error codes 0 to 4 each show their own localized tip, and other codes show
                // nothing. The callback is not called for OpNg2.
                case InCodes.OpNg2:
                        {
                                OpNg2 req = new OpNg2();
                                _protoRecv.UnPack<OpNg2>(req);
                                switch ( req._err_code )
                                {
                                case 0:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarRegisterOpNg2_0"), 200.0f);
                                        break;
                                case 1:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarRegisterOpNg2_1"), 200.0f);
                                        break;
                                case 2:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarRegisterOpNg2_2"), 200.0f);
                                        break;
                                case 3:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarRegisterOpNg2_3"), 200.0f);
                                        break;
                                case 4:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarRegisterOpNg2_4"), 200.0f);
                                        break;
                                }
                        }
                        break;
                case InCodes.OpNg:
                        {
                                if ( guildFightEnrollJoin != null )
                                        guildFightEnrollJoin(false);
                                CatDebugger.Log("报名失败");
                        }
                        break;
                case InCodes.GuildFightEnrollJoinOk:
                        {
                                GuildFightEnrollJoinOk req = new GuildFightEnrollJoinOk();
                                _protoRecv.UnPack<GuildFightEnrollJoinOk>(req);
                                // The ok reply carries both the application countdown and the
                                // whole enrolment list, which replaces
                                // guildCompetitionAgainstList.
                                applyCDTime = req._cd_time;
                                guildCompetitionAgainstList.Clear();
                                for ( int i = 0; i < req._enroll_list.Count; i++ )
                                {
                                        GuildCompetitionAgainst _GuildCompetitionAgainst = default(GuildCompetitionAgainst);
                                        _GuildCompetitionAgainst.guildId = ( int ) req._enroll_list[i]._guild_id;
                                        _GuildCompetitionAgainst.guildName = req._enroll_list[i]._name;
                                        // Here the order comes from the enrolment priority, and
                                        // the week contribution is filled as well as the score.
                                        _GuildCompetitionAgainst.order = req._enroll_list[i]._priority;
                                        _GuildCompetitionAgainst.score = ( int ) req._enroll_list[i]._score;
                                        _GuildCompetitionAgainst.weekcontribution = ( int ) req._enroll_list[i]._week_contrb;
                                        guildCompetitionAgainstList.Add(_GuildCompetitionAgainst);
                                }
                                CatDebugger.Log("报名成功");
                                if ( guildFightEnrollJoin != null )
                                        guildFightEnrollJoin(true);
                        }
                        break;
                }
        }
        /// <summary>
        /// Asks for the slot layout of one battle round. The round is kept aside and becomes
        /// showBattleRround only on success.
        /// </summary>
        public void QueryGuildFightTeamList ( int _battleRround, System.Action<bool> _callBack )
        {
                tempShowBattleRround = _battleRround;
                guildFightTeamList = _callBack;
                ProtoSender.Send_GuildFightTeamList(_battleRround, QueryGuildFightTeamListCallBack);
        }
        private void QueryGuildFightTeamListCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightTeamList != null )
                                        guildFightTeamList(false);
                                CatDebugger.Log("查看战前失败");
                        }
                        break;
                case InCodes.GuildFightTeamListOk:
                        {
                                // Committed before the slots are rebuilt, so slot pushes handled
                                // after this reply are matched against the new round.
                                showBattleRround = tempShowBattleRround;
                                GuildFightTeamListOk req = new GuildFightTeamListOk();
                                _protoRecv.UnPack<GuildFightTeamListOk>(req);
                                guildSlotInfoList.Clear();
                                // Always five fresh slots numbered 1 to 5, so slots missing from
                                // the reply appear empty.
                                for ( int i = 0; i < 5; i++ )
                                {
                                        GuildSlotInfo _GuildSlotInfo = new GuildSlotInfo(i + 1);
                                        guildSlotInfoList.Add(_GuildSlotInfo);
                                }
                                // Each server entry fills the slot with the same number. An entry
                                // whose slot is outside 1..5 is dropped, and a later entry for the
                                // same slot overwrites an earlier one.
                                for ( int i = 0; i < req._list.Count; i++ )
                                {
                                        for ( int j = 0; j < guildSlotInfoList.Count; j++ )
                                        {
                                                if ( req._list[i]._slot == guildSlotInfoList[j].slot )
                                                {
                                                        guildSlotInfoList[j]._name = req._list[i]._name;
                                                        guildSlotInfoList[j].player_id = ( int ) req._list[i]._player_id;
                                                        guildSlotInfoList[j].fightPower = ( int ) req._list[i]._power;
                                                        guildSlotInfoList[j].info.Clear();
                                                        for ( int k = 0; k < req._list[i]._heros.Count; k++ )
                                                        {
                                                                GuildSlotHeroInfo _guildSlotHeroInfo = new GuildSlotHeroInfo(); 
                                                                _guildSlotHeroInfo.hero_id = req._list[i]._heros[k]._hero_id;
                                                                _guildSlotHeroInfo.level = req._list[i]._heros[k]._level;
                                                                _guildSlotHeroInfo.star = req._list[i]._heros[k]._star;
                                                                _guildSlotHeroInfo.rank = req._list[i]._heros[k]._rank;
                                                                guildSlotInfoList[j].info.Add(_guildSlotHeroInfo);
                                                        }
                                                }
                                        }
                                }
                                if ( guildFightTeamList != null )
                                        guildFightTeamList(true);
                                CatDebugger.Log("查看战前成功");
                        }
                        break;
                // Codes 0 to 2 show the quit-slot tips and code 3 shows a query tip. No callback
                // is called.
                case InCodes.OpNg2:
                        {
                                OpNg2 req = new OpNg2();
                                _protoRecv.UnPack<OpNg2>(req);
                                switch ( req._err_code )
                                {
                                case 0:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_0"), 200.0f);
                                        break;
                                case 1:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_1"), 200.0f);
                                        break;
                                case 2:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_2"), 200.0f);
                                        break;
                                case 3:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQueryOpNg2_2"), 200.0f);
                                        break;
                                }
                        }
                        break;
                }
        }
        /// <summary>
        /// Asks to take slot _slot in showBattleRround, so the team list for the intended round
        /// must have loaded first. The local placement is set by the join push, not by this reply.
        /// </summary>
        public void QueryGuildFightPrepareJoin ( int _slot, System.Action<bool> _callBack )
        {
                tempSlot = _slot;
                guildFightPrepareJoin = _callBack;
                ProtoSender.Send_GuildFightPrepareJoin(showBattleRround, _slot, QueryGuildFightPrepareJoinCallBack);
        }
        private void QueryGuildFightPrepareJoinCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightPrepareJoin != null )
                                        guildFightPrepareJoin(false);
                                CatDebugger.Log("准备失败");
                        }
                        break;
                // On OpOk the client also enters the 5v5 fight queue before the caller hears
                // success.
                case InCodes.OpOk:
                        Singleton<PersistentMgr>.Instance.GetInterface<GuildWar5V5Model>().JoinFightQueue();

                        if ( guildFightPrepareJoin != null )
                                guildFightPrepareJoin(true);
                        CatDebugger.Log("准备成功");
                        break;
                // Codes 0 to 3 and 5 to 7 have their own tips. Any other code, 4 included, shows
                // nothing and calls no callback.
                case InCodes.OpNg2:
                        {
                                OpNg2 req = new OpNg2();
                                _protoRecv.UnPack<OpNg2>(req);
                                switch ( req._err_code )
                                {
                                case 0:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_0"), 200.0f);
                                        break;
                                case 1:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_1"), 200.0f);
                                        break;
                                case 2:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_2"), 200.0f);
                                        break;
                                case 3:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_3"), 200.0f);
                                        break;
                                case 5:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_5"), 200.0f);
                                        break;
                                case 6:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_6"), 200.0f);
                                        break;
                                case 7:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarSlotOpNg2_7"), 200.0f);
                                        break;
                                }
                        }
                        break;
                }
        }
        /// <summary>
        /// Asks the server to take player playID out of preparation. The slot table is cleared by
        /// the exit push, not by this reply.
        /// </summary>
        public void QueryGuildFightPrepareExit ( int playID, System.Action<bool> _callBack )
        {
                guildFightPrepareExit = _callBack;
                ProtoSender.Send_GuildFightPrepareExit(playID, QueryGuildFightPrepareExitCallBack);
        }
        private void QueryGuildFightPrepareExitCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                case InCodes.OpNg:
                        {
                                if ( guildFightPrepareExit != null )
                                        guildFightPrepareExit(false);
                                CatDebugger.Log("取消准备失败");
                        }
                        break;
                // On OpOk the client leaves the 5v5 fight queue, matching the queue join in the
                // prepare-join reply.
                case InCodes.OpOk:
                        Singleton<PersistentMgr>.Instance.GetInterface<GuildWar5V5Model>().LeaveFightQueue();

                        if ( guildFightPrepareExit != null )
                                guildFightPrepareExit(true);
                        CatDebugger.Log("取消准备成功");
                        break;
                case InCodes.OpNg2:
                        {
                                OpNg2 req = new OpNg2();
                                _protoRecv.UnPack<OpNg2>(req);
                                switch ( req._err_code )
                                {
                                case 0:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_0"), 200.0f);
                                        break;
                                case 1:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_1"), 200.0f);
                                        break;
                                case 2:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_2"), 200.0f);
                                        break;
                                case 3:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_3"), 200.0f);
                                        break;
                                case 4:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_4"), 200.0f);
                                        break;
                                case 5:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQuitSlotOpNg2_5"), 200.0f);
                                        break;
                                }
                        }
                        break;
                }
        }
        /// <summary>
        /// Main stage query. The ok reply sets the stage type and plan stage and rebuilds the data
        /// that stage uses.
        /// </summary>
        public void QueryGuildFightInfo ( System.Action<bool> _callBack )
        {
                guildFightInfoQuery = _callBack;
                ProtoSender.Send_GuildFightInfoQuery(QueryGuildFightInfoCallBack);
        }
        private void QueryGuildFightInfoCallBack ( ProtoSend _protoSend, ProtoRecv _protoRecv )
        {
                switch ( _protoRecv.InCode )
                {
                // Only codes 0 and 1 show tips, and no callback is called.
                case InCodes.OpNg2:
                        {
                                OpNg2 req = new OpNg2();
                                _protoRecv.UnPack<OpNg2>(req);
                                switch ( req._err_code )
                                {
                                case 0:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQueryOpNg2_0"), 200.0f);
                                        break;
                                case 1:
                                        GameMessage.TipsMessage(GameMessage.GetLang("GuildWarQueryOpNg2_1"), 200.0f);
                                        break;
                                }
                        }
                        break;
                case InCodes.OpNg:
                        {
                                if ( guildFightInfoQuery != null )
                                        guildFightInfoQuery(false);
                                CatDebugger.Log("查询失败");
                        }
                        break;
                case InCodes.GuildFightInfoQueryOk:
                        {
                                GuildFightInfoQueryOk req = new GuildFightInfoQueryOk();
                                _protoRecv.UnPack<GuildFightInfoQueryOk>(req);
                                CatDebugger.Log(req._data_json);
                                // LitJson maps the reply text onto GuildStageInfo. Its data field
                                // is then read by column position or by key, depending on the
                                // stage.
                                GuildStageInfo _GuildStageInfo = JsonMapper.ToObject<GuildStageInfo>(req._data_json);
                                stageType = _GuildStageInfo.type;
                                planStage = _GuildStageInfo.stage;
                                switch ( _GuildStageInfo.type )
                                {
                                // Application stage: columns 0, 3, 1 and 2 give the order, week
                                // contribution, guild id and name. The score keeps its default.
                                case GuildStageType.ApplyInfo:
                                        fightStageChage.Value = false;
                                        this.applyCDTime = _GuildStageInfo.cd;
                                        guildCompetitionAgainstList.Clear();
                                        if ( _GuildStageInfo.data.IsArray )
                                        {
                                                for ( int i = 0; i < _GuildStageInfo.data.Count; i++ )
                                                {
                                                        GuildCompetitionAgainst _GuildCompetitionAgainst = default(GuildCompetitionAgainst);
                                                        int.TryParse(_GuildStageInfo.data[i][0].ToString(), out _GuildCompetitionAgainst.order);
                                                        int.TryParse(_GuildStageInfo.data[i][3].ToString(), out _GuildCompetitionAgainst.weekcontribution);
                                                        int.TryParse(_GuildStageInfo.data[i][1].ToString(), out _GuildCompetitionAgainst.guildId); // guild_id
                                                        _GuildCompetitionAgainst.guildName = _GuildStageInfo.data[i][2].ToString(); // 名称
                                                        guildCompetitionAgainstList.Add(_GuildCompetitionAgainst);
                                                }
                                        }
                                        break;
                                // Ranking stage: columns 0, 1, 6 and 2 give the order, guild id,
                                // score and name. The week contribution keeps its default.
                                case GuildStageType.RankList:
                                        fightStageChage.Value = false;
                                        this.rankCDTime = _GuildStageInfo.cd;
                                        guildCompetitionAgainstList.Clear();
                                        if ( _GuildStageInfo.data.IsArray )
                                        {
                                                for ( int i = 0; i < _GuildStageInfo.data.Count; i++ )
                                                {
                                                        GuildCompetitionAgainst _GuildCompetitionAgainst = default(GuildCompetitionAgainst);
                                                        int.TryParse(_GuildStageInfo.data[i][0].ToString(), out _GuildCompetitionAgainst.order);
                                                        int.TryParse(_GuildStageInfo.data[i][1].ToString(), out _GuildCompetitionAgainst.guildId); // guild_id
                                                        int.TryParse(_GuildStageInfo.data[i][6].ToString(), out _GuildCompetitionAgainst.score); // 积分
                                                        _GuildCompetitionAgainst.guildName = _GuildStageInfo.data[i][2].ToString(); // 名称
                                                        guildCompetitionAgainstList.Add(_GuildCompetitionAgainst);
                                                }
                                        }
                                        break;
                                // Preparation stage: sets fightStageChage to true, stores the
                                // preparation countdown and reads the own and enemy rows.
                                case GuildStageType.FightInfo:
                                        fightStageChage.Value = true;
                                        this.readyCDTime = _GuildStageInfo.cd;
                                        guildResultList.Clear();
                                        // Three zeros, one per squad, give GuildFightOver indexes
                                        // 0 to 2 to write into.
                                        for ( int i = 0; i < 3; i++ )
                                        {
                                                guildResultList.Add(0);
                                        }
                                        if ( _GuildStageInfo.data.IsArray )
                                        {
                                                if ( _GuildStageInfo.data.Count >= 1 )
                                                {
                                                        // Row 0 is the own guild, read by key. Its count
                                                        // array becomes a new selfResult.count, which the
                                                        // join and exit pushes then adjust.
                                                        int.TryParse(_GuildStageInfo.data[0]["level"].ToString(), out selfResult.level);
                                                        int.TryParse(_GuildStageInfo.data[0]["id"].ToString(), out selfResult.id); // guild_id
                                                        int.TryParse(_GuildStageInfo.data[0]["icon"].ToString(), out selfResult.icon);
                                                        selfResult.name = _GuildStageInfo.data[0]["name"].ToString(); // 名称
                                                        selfResult.count = new List<int>();
                                                        for ( int i = 0; i < _GuildStageInfo.data[0]["count"].Count; i++ )
                                                        {
                                                                int _count = 0;
                                                                int.TryParse(_GuildStageInfo.data[0]["count"][i].ToString(), out _count);
                                                                selfResult.count.Add(_count);
                                                        }
                                                }
                                                if ( _GuildStageInfo.data.Count >= 2 )
                                                {
                                                        // The enemy id is read first. When it is 0, the
                                                        // other enemy fields keep whatever they held before.
                                                        int.TryParse(_GuildStageInfo.data[1]["id"].ToString(), out enemyResult.id); // guild_id
                                                        if ( enemyResult.id != 0 )
                                                        {
                                                                int.TryParse(_GuildStageInfo.data[1]["level"].ToString(), out enemyResult.level);
                                                                int.TryParse(_GuildStageInfo.data[1]["icon"].ToString(), out enemyResult.icon);
                                                                enemyResult.name = _GuildStageInfo.data[1]["name"].ToString(); // 名称
                                                                enemyResult.count = new List<int>();
                                                                for ( int i = 0; i < _GuildStageInfo.data[1]["count"].Count; i++ )
                                                                {
                                                                        int _count = 0;
                                                                        int.TryParse(_GuildStageInfo.data[1]["count"][i].ToString(), out _count);
                                                                        enemyResult.count.Add(_count);
                                                                }
                                                        }
                                                }
                                        }
                                        break;
                                // Result stage: Clean runs first and drops the local placement.
                                // Both rows are then read without the enemy-id check used in the
                                // preparation stage.
                                case GuildStageType.FightResult:
                                        this.Clean();
                                        fightStageChage.Value = false;
                                        this.resultCDTime = _GuildStageInfo.cd;
                                        guildResultList.Clear();
                                        if ( _GuildStageInfo.data.IsArray )
                                        {
                                                if ( _GuildStageInfo.data.Count >= 1 )
                                                {
                                                        int.TryParse(_GuildStageInfo.data[0]["level"].ToString(), out selfResult.level);
                                                        int.TryParse(_GuildStageInfo.data[0]["id"].ToString(), out selfResult.id); // guild_id
                                                        int.TryParse(_GuildStageInfo.data[0]["icon"].ToString(), out selfResult.icon);
                                                        selfResult.name = _GuildStageInfo.data[0]["name"].ToString(); // 名称
                                                        selfResult.count = new List<int>();
                                                        for ( int i = 0; i < _GuildStageInfo.data[0]["count"].Count; i++ )
                                                        {
                                                                int _count = 0;
                                                                int.TryParse(_GuildStageInfo.data[0]["count"][i].ToString(), out _count);
                                                                selfResult.count.Add(_count);
                                                        }
                                                        // Each entry of the own row's result array is
                                                        // appended in order, so guildResultList gets as many
                                                        // entries as the server sends, not a fixed three.
                                                        for ( int i = 0; i < _GuildStageInfo.data[0]["result"].Count; i++ )
                                                        {
                                                                int _count = 0;
                                                                int.TryParse(_GuildStageInfo.data[0]["result"][i].ToString(), out _count);
                                                                guildResultList.Add(_count);
                                                        }
                                                }
                                                if ( _GuildStageInfo.data.Count >= 2 )
                                                {
                                                        int.TryParse(_GuildStageInfo.data[1]["level"].ToString(), out enemyResult.level);
                                                        int.TryParse(_GuildStageInfo.data[1]["id"].ToString(), out enemyResult.id); // guild_id
                                                        int.TryParse(_GuildStageInfo.data[1]["icon"].ToString(), out enemyResult.icon);
                                                        enemyResult.name = _GuildStageInfo.data[1]["name"].ToString(); // 名称
                                                        enemyResult.count = new List<int>();
                                                        for ( int i = 0; i < _GuildStageInfo.data[1]["count"].Count; i++ )
                                                        {
                                                                int _count = 0;
                                                                int.TryParse(_GuildStageInfo.data[1]["count"][i].ToString(), out _count);
                                                                enemyResult.count.Add(_count);
                                                        }
                                                }
                                        }
                                        break;
                                // Cross-server stage: every one of the 30 entries is reset with
                                // its 1-based number, then each row writes into the entry named by
                                // its first column.
                                case GuildStageType.CrossServer:
                                        crossServerTime = _GuildStageInfo.cd;
                                        for ( int i = 0; i < guildWarGlobalInfoList.Length; i++ )
                                        {
                                                guildWarGlobalInfoList[i].GuildWarGlobalInfoClen(i + 1);
                                        }
                                        if ( _GuildStageInfo.data.IsArray )
                                        {
                                                for ( int i = 0; i < _GuildStageInfo.data.Count; i++ )
                                                {
                                                        int _index = 0;
                                                        // Column 0 is the 1-based entry number, so a row
                                                        // starting with 5 fills entry 4. Columns 1 to 7 hold
                                                        // the server id, guild id, icon, guild level, guild
                                                        // name, president name and score.
                                                        int.TryParse(_GuildStageInfo.data[i][0].ToString(), out _index);
                                                        int.TryParse(_GuildStageInfo.data[i][1].ToString(), out guildWarGlobalInfoList[_index - 1].serverID);
                                                        int.TryParse(_GuildStageInfo.data[i][2].ToString(), out guildWarGlobalInfoList[_index - 1].guildeID);
                                                        int.TryParse(_GuildStageInfo.data[i][3].ToString(), out guildWarGlobalInfoList[_index - 1].iconID);
                                                        int.TryParse(_GuildStageInfo.data[i][4].ToString(), out guildWarGlobalInfoList[_index - 1].guildLevel);
                                                        guildWarGlobalInfoList[_index - 1].guildName = _GuildStageInfo.data[i][5].ToString();
                                                        guildWarGlobalInfoList[_index - 1].presidentName = _GuildStageInfo.data[i][6].ToString();
                                                        int.TryParse(_GuildStageInfo.data[i][7].ToString(), out guildWarGlobalInfoList[_index - 1].score);
                                                }
                                        }
                                        break;
                                }
                                // Reports true for every stage type, including types with no case
                                // above.
                                if ( guildFightInfoQuery != null )
                                        guildFightInfoQuery(true);
                                // Sent after the callback on every ok stage reply, so screens can
                                // refresh their countdowns.
                                WinMsg.SendMsg(WinMsgType.GuildRankListTime);
                        }
                        break;
                }
        }
}
