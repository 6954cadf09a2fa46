/*
 * Keeps the client's view of main-line, daily and achievement quests and works out each quest's
 * progress from counts, with the nested QuestDataCounter supplying those counts. Init allocates
 * every collection, builds the counter and registers game and server notifications, so it must run
 * before any other member; Unit undoes those registrations. Most request methods refuse to send
 * while the shared isInQuiring flag is set. Their response handlers merge claimed quest ids into
 * the completed dictionaries, rebuild the current quest per content, recompute which contents can
 * be claimed and raise the refresh events. Counts flow the other way: server pushes and
 * client-side game events update the counter, which calls BroadcastCountRefresh so the claimable
 * lists and listeners follow every change.
 */
using UniRx;

public class QuestModel : IPersistent, IQuest {
    /// <summary>
    /// Each request kind keeps its own callback slot, written when the request is sent and invoked
    /// by the matching response handler. A new request of the same kind replaces the stored
    /// callback. A request refused by the isInQuiring guard leaves the previous one in place and
    /// never calls the new one.
    /// </summary>
    private System.Action<bool> requestQuestRewardCallBack;
    private System.Action<bool> requestMainLineQuestCallBack;
    private System.Action<bool> requestAchievementCallBack;
    private System.Action<bool> requestDailyQuestCallBack;
    private System.Action<bool> requestAchievementPandectCallBack;
    private System.Action<bool> requestAchievementPointAwardCallBack;
    private System.Action<bool> requestDailyLivenessAwardCallBack;
    private System.Action<bool> requestMainLineGuideIdCallBack;
    /// <summary>
    /// Shared busy flag for the request methods. It is set when a request is sent and cleared as
    /// the first step of every response handler, so a callback may start the next request. While it
    /// is set, a guarded request returns at once without sending or calling its callback.
    /// </summary>
    private bool isInQuiring = false;
    /// <summary>
    /// Created in Init. It holds the server and client counts that every progress check reads, and
    /// calls back into this model when a count changes.
    /// </summary>
    private QuestModel.QuestDataCounter questDataSubscribe = null;
    /// <summary>
    /// Team level subscription made by SetQuestData; a later SetQuestData disposes it before
    /// subscribing again.
    /// </summary>
    private System.IDisposable teamLevelSubscribe = null;
    /// <summary>
    /// Per quest content, the id of the last quest in that content's chain that the player has
    /// claimed. It is filled from server lists and from each successful claim, and read by the
    /// rebuild methods and by the guide checks.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> completedMainLineDict = null;
    /// <summary>
    /// Stays true until the first successful main-line list response arrives.
    /// </summary>
    private bool neverRequestMainLineQuestList = true;
    /// <summary>
    /// Per content, the quest currently on offer: the chain entry after the claimed one, or the
    /// chain's first entry if none was claimed, kept only when its unlock level is reached. It is
    /// rebuilt as a new dictionary and never edited in place.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> mainLineDict = null;
    /// <summary>
    /// Contents whose current main-line quest shows completed progress and can be claimed.
    /// RefreshCanAwardMainLineList rebuilds it and BroadcastCountRefresh appends to it.
    /// </summary>
    private System.Collections.Generic.List<QuestContent> canAwardMainLineList = null;
    /// <summary>
    /// Current step of the main-line guide, an id from RefQuestGuide.GetAllGuide. AmendGuideId
    /// keeps it valid and GetNextGuideId moves it forward.
    /// </summary>
    private int questGuideId = 0;
    private System.Collections.Generic.List<int> branchQuestList = null;
    /// <summary>
    /// Daily counterparts of the main-line fields above. The completed dictionary is cleared on
    /// each daily list response instead of merged.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> completedDailyQuestDict = null;
    private System.Collections.Generic.Dictionary<QuestContent, int> dailyQuestDict = null;
    private System.Collections.Generic.List<QuestContent> canAwardDailyQuestList = null;
    /// <summary>
    /// Liveness point value taken from the daily list response, then moved forward locally after a
    /// liveness reward is claimed.
    /// </summary>
    private int gotDailyLivenessPoint = 0;
    private System.Collections.Generic.Dictionary<QuestContent, int> completedAchievementDict = null;
    /// <summary>
    /// Guards TryAddWaitForShowAchievement. Until the achievement list has arrived,
    /// haveShowAchieventList is still empty and every completed achievement would look unshown.
    /// </summary>
    private bool neverRequestAchievementList = true;
    private System.Collections.Generic.Dictionary<QuestContent, int> achievementDict = null;
    private System.Collections.Generic.List<QuestContent> canAwardAchievementList = null;
    /// <summary>
    /// Achievement ids already shown to the player. They are loaded from the semicolon-separated
    /// show info of the achievement response and written back in full by
    /// AddShowedAchievementToServer.
    /// </summary>
    private System.Collections.Generic.List<int> haveShowAchieventList = null;
    /// <summary>
    /// Achievement ids that completed but have not yet been shown; GetWaitForShowAchievementList
    /// hands this list out directly.
    /// </summary>
    private System.Collections.Generic.List<int> waitShowAchieventList = null;
    /// <summary>
    /// Point threshold of the next achievement point reward, taken from the pandect and point
    /// reward responses. A value of 0 makes CanAchievementAward ignore points.
    /// </summary>
    private int nextAchievInt = 0;
    /// <summary>
    /// Achievement points per category. Init presets five categories to 0, the pandect response
    /// overwrites values, and each claimed achievement adds its points.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestCategory, int> catgeoryAchievementPoint = null;
    /// <summary>
    /// Raised last in BroadcastCountRefresh with the content whose count changed, after the
    /// claimable lists and the per-type events have been handled.
    /// </summary>
    public event QuestModel.QuestCountHandler QuestCountRefreshEvent;
    public event QuestModel.QuestGlobalHandler MainLineQuestRefreshEvent;
    public event QuestModel.QuestGlobalHandler BranchQuestRefreshEvent;
    public event QuestModel.QuestGlobalHandler DailyQuestRefreshEvent;
    public event QuestModel.QuestGlobalHandler AchievementRefreshEvent;
    public event QuestModel.QuestGlobalHandler QuestGuideRefreshEvent;
    /// <summary>
    /// Raised when a count change puts a completed, unshown achievement into the wait-to-show list.
    /// </summary>
    public event QuestModel.QuestGlobalHandler NewAchievementGetEvent;
    public bool NeverRequestMainLineQuestList {
        get {
            return this.neverRequestMainLineQuestList;
        }
        private set {
            this.neverRequestMainLineQuestList = value;
        }
    }
    public int QuestGuideId {
        get {
            return this.questGuideId;
        }
    }
    public int GotDailyLivenessPoint {
        get {
            return this.gotDailyLivenessPoint;
        }
        private set {
            this.gotDailyLivenessPoint = value;
        }
    }
    public int nextAchievementPoint {
        get {
            return this.nextAchievInt;
        }
        private set {
            this.nextAchievInt = value;
        }
    }
    /// <summary>
    /// Sums the per-category points; for example battle 30, hero 20 and the rest 0 give 50. Before
    /// Init the dictionary is null and the sum is 0.
    /// </summary>
    public int CurrentAchievementPoint {
        get {
            int totalPoint = 0;
            if (this.catgeoryAchievementPoint != null) {
                QuestCategory questCategory;
                foreach (System.Collections.Generic.KeyValuePair<QuestCategory, int> current in this.catgeoryAchievementPoint) {
                    questCategory = current.Key;
                    totalPoint += this.catgeoryAchievementPoint[questCategory];
                }
            }
            return totalPoint;
        }
    }
    /// <summary>
    /// Every other method reads the collections created here. The counter is built only after they
    /// exist, because its handlers call GetQuestId and BroadcastCountRefresh, which read them.
    /// </summary>
    public void Init() {
        this.NeverRequestMainLineQuestList = true;
        this.completedMainLineDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.mainLineDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.canAwardMainLineList = new System.Collections.Generic.List<QuestContent>();
        this.branchQuestList = new System.Collections.Generic.List<int>();
        this.completedDailyQuestDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.dailyQuestDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.canAwardDailyQuestList = new System.Collections.Generic.List<QuestContent>();
        this.neverRequestAchievementList = true;
        this.achievementDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.completedAchievementDict = new System.Collections.Generic.Dictionary<QuestContent, int>();
        this.canAwardAchievementList = new System.Collections.Generic.List<QuestContent>();
        this.haveShowAchieventList = new System.Collections.Generic.List<int>();
        this.waitShowAchieventList = new System.Collections.Generic.List<int>();
        this.catgeoryAchievementPoint = new System.Collections.Generic.Dictionary<QuestCategory, int>();
        // Presetting these categories lets GetAchievementPoint and the point addition in the claim
        // handlers read them before any pandect response. A category neither preset here nor sent
        // by the server would throw KeyNotFoundException on lookup.
        this.catgeoryAchievementPoint[QuestCategory.battle] = 0;
        this.catgeoryAchievementPoint[QuestCategory.equipment] = 0;
        this.catgeoryAchievementPoint[QuestCategory.explore] = 0;
        this.catgeoryAchievementPoint[QuestCategory.hero] = 0;
        this.catgeoryAchievementPoint[QuestCategory.synthesis] = 0;
        this.questDataSubscribe = new QuestModel.QuestDataCounter(this);
        this.questDataSubscribe.RegEvent();
        this.RegNotify();
    }
    /// <summary>
    /// Undoes Init's registrations: first the counter's game event handlers, then the server notify
    /// handler.
    /// </summary>
    public void Unit() {
        this.questDataSubscribe.UnRegEvent();
        this.UnRegNotify();
    }
    /// <summary>
    /// The server pushes TaskGlobalCountNotify when a server-side count changes;
    /// OnTaskGlobalCountNotify forwards it to the counter.
    /// </summary>
    public void RegNotify() {
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.TaskGlobalCountNotify, new System.Action<NetClient.ProtoRecv>(this.OnTaskGlobalCountNotify));
    }
    public void UnRegNotify() {
        // A new delegate over the same instance and method compares equal in .NET to the one
        // registered in RegNotify.
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.TaskGlobalCountNotify, new System.Action<NetClient.ProtoRecv>(this.OnTaskGlobalCountNotify));
    }
    /// <summary>
    /// Sends a JSON query whose body is an object with Msg set to TaskDailyShare, serialized with
    /// JsonFx. It passes no response handler, so nothing here observes the outcome and no local
    /// quest state changes.
    /// </summary>
    public void RequestShareComplete() {
        NetClient.JsonQuery jsonQuery = new NetClient.JsonQuery();
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary["Msg"] = "TaskDailyShare";
        JsonFx.Serialization.DataWriterSettings settings = new JsonFx.Serialization.DataWriterSettings {
            MaxDepth = 256,
            GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore
        };
        JsonFx.Json.JsonWriter jsonWriter = new JsonFx.Json.JsonWriter(settings);
        jsonQuery._json = jsonWriter.Write(dictionary);
        NetClient.ProtoSend msg = new NetClient.ProtoSend(NetClient.OutCodes.JsonQuery, NetClient.MessageType.Request, 122, jsonQuery, true);
        NetClient.LogicSession.Instance.Send(msg, null, false);
    }
    /// <summary>
    /// Seeds the server counts directly, without broadcasting. It then subscribes to team level
    /// changes so the quest lists are rebuilt whenever the level moves past unlock thresholds.
    /// </summary>
    public void SetQuestData(System.Collections.Generic.List<NetClient.DynamicGlobalCount> _countSet) {
        this.questDataSubscribe.InitServerQuestCount(_countSet);
        // Disposing the previous subscription keeps a single OnTeamLevelChange handler, however
        // many times the server data is set.
        if (this.teamLevelSubscribe != null) {
            this.teamLevelSubscribe.Dispose();
        }
        this.teamLevelSubscribe = Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(delegate(int x) {
            this.OnTeamLevelChange(x);
        });
    }
    /// <summary>
    /// Entry point for every count change from the counter. It may first queue a newly completed
    /// achievement for display. Then, for each of the daily, achievement and main-line dictionaries
    /// that holds this content, it checks the current quest's progress, adds the content to that
    /// claimable list if complete, and raises that type's event. It only adds to claimable lists;
    /// removal happens in the RefreshCanAward rebuilds.
    /// </summary>
    public void BroadcastCountRefresh(QuestContent _content) {
        int id = 0;
        if (this.TryAddWaitForShowAchievement(_content, out id) && this.NewAchievementGetEvent != null) {
            this.NewAchievementGetEvent();
        }
        QuestProgress questProgress;
        // Example: daily quest 3001 needs 5 and its count becomes 5, so its content joins
        // canAwardDailyQuestList and DailyQuestRefreshEvent fires. At 4 only
        // QuestCountRefreshEvent fires.
        if (this.dailyQuestDict.ContainsKey(_content)) {
            questProgress = this.GetQuestProgress(this.dailyQuestDict[_content]);
            if (questProgress.IsCompleted()) {
                if (!this.canAwardDailyQuestList.Contains(_content)) {
                    this.canAwardDailyQuestList.Add(_content);
                }
                if (this.DailyQuestRefreshEvent != null) {
                    this.DailyQuestRefreshEvent();
                }
            }
        }
        if (this.achievementDict.ContainsKey(_content)) {
            questProgress = this.GetQuestProgress(this.achievementDict[_content]);
            if (questProgress.IsCompleted()) {
                if (!this.canAwardAchievementList.Contains(_content)) {
                    this.canAwardAchievementList.Add(_content);
                }
                if (this.AchievementRefreshEvent != null) {
                    this.AchievementRefreshEvent();
                }
            }
        }
        if (this.mainLineDict.ContainsKey(_content)) {
            questProgress = this.GetQuestProgress(this.mainLineDict[_content]);
            if (questProgress.IsCompleted()) {
                if (!this.canAwardMainLineList.Contains(_content)) {
                    this.canAwardMainLineList.Add(_content);
                }
                if (this.MainLineQuestRefreshEvent != null) {
                    this.MainLineQuestRefreshEvent();
                }
            }
        }
        // The guide event fires only when the changed content is the content of the quest the
        // guide currently points to. GetGuideQuestId returns 0 once the guide sits on its last
        // step, which skips this check.
        int guideQuestId = this.GetGuideQuestId();
        if (guideQuestId != 0) {
            RefQuest refData = RefQuest.GetRefData(guideQuestId);
            if (_content == refData.questContent && this.QuestGuideRefreshEvent != null) {
                this.QuestGuideRefreshEvent();
            }
        }
        if (this.QuestCountRefreshEvent != null) {
            this.QuestCountRefreshEvent(_content);
        }
    }
    public QuestProgress GetQuestProgress(int _id) {
        return this.questDataSubscribe.GetQuestProgress(_id);
    }
    /// <summary>
    /// Returns a new list of current quest ids of the requested type, so callers can change it
    /// freely; order follows the dictionary's enumeration. Types other than the four handled give
    /// null.
    /// </summary>
    public System.Collections.Generic.List<int> GetQuestList(QuestType _type) {
        QuestType questType = _type;
        if (questType != QuestType.mainLine) {
            if (questType != QuestType.branch) {
                if (questType != QuestType.daily) {
                    if (questType != QuestType.achievement) {
                        return null;
                    }
                    return new System.Collections.Generic.List<int>(this.achievementDict.Values);
                }
                else {
                    return new System.Collections.Generic.List<int>(this.dailyQuestDict.Values);
                }
            }
            else {
                return new System.Collections.Generic.List<int>(this.branchQuestList);
            }
        }
        else {
            return new System.Collections.Generic.List<int>(this.mainLineDict.Values);
        }
    }
    /// <summary>
    /// Only daily and achievement types have a claimed-id list reachable here. Any other type,
    /// main-line included, returns null.
    /// </summary>
    public System.Collections.Generic.List<int> GetCompletedList(QuestType _type) {
        QuestType questType = _type;
        if (questType != QuestType.daily) {
            if (questType != QuestType.achievement) {
                return null;
            }
            return new System.Collections.Generic.List<int>(this.completedAchievementDict.Values);
        }
        else {
            return new System.Collections.Generic.List<int>(this.completedDailyQuestDict.Values);
        }
    }
    /// <summary>
    /// Indexes the dictionary directly, so a category neither preset in Init nor sent by a pandect
    /// response throws KeyNotFoundException.
    /// </summary>
    public int GetAchievementPoint(QuestCategory _category) {
        return this.catgeoryAchievementPoint[_category];
    }
    /// <summary>
    /// Returns the current quest id of a content within one type. It returns 0 when the content has
    /// no current quest or the type is not main-line, daily or achievement. The counter's Update
    /// methods treat 0 as nothing to count.
    /// </summary>
    public int GetQuestId(QuestContent _content, QuestType _type) {
        int result = 0;
        QuestType questType = _type;
        if (questType != QuestType.mainLine) {
            if (questType != QuestType.daily) {
                if (questType == QuestType.achievement) {
                    this.achievementDict.TryGetValue(_content, out result);
                }
            }
            else {
                this.dailyQuestDict.TryGetValue(_content, out result);
            }
        }
        else {
            this.mainLineDict.TryGetValue(_content, out result);
        }
        return result;
    }
    /// <summary>
    /// Maps the current guide step to its quest id. The guide list must have at least one entry,
    /// because its last entry is read unconditionally. The result is 0 when the guide already sits
    /// on the last entry or the step has no ref data. For guides 101, 102, 103 and questGuideId 102
    /// the result is 102's quest id; at 103 it is 0.
    /// </summary>
    public int GetGuideQuestId() {
        int result = 0;
        System.Collections.Generic.List<int> allGuide = RefQuestGuide.GetAllGuide();
        if (this.questGuideId != allGuide[allGuide.Count - 1]) {
            RefQuestGuide refData = RefQuestGuide.GetRefData(this.questGuideId);
            if (refData != null) {
                result = refData.questId;
            }
        }
        return result;
    }
    public int GetAchievementId(QuestContent _content) {
        int result = 0;
        this.achievementDict.TryGetValue(_content, out result);
        return result;
    }
    /// <summary>
    /// True when at least one current main-line quest is complete and unclaimed. Unlike daily
    /// quests and achievements, no function-open level gate is checked.
    /// </summary>
    public bool CanMainLineAward() {
        bool result = false;
        if (this.canAwardMainLineList.Count > 0) {
            result = true;
        }
        else {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Gated by function-open entry 40: while the team level is below its TeamLevelNeed, the result
    /// is false even with claimable quests. Example: need 15 and team level 12 give false; at 15
    /// the result is whether canAwardDailyQuestList has entries.
    /// </summary>
    public bool CanDailyAward() {
        bool result = false;
        RefFunctionOpen refData = RefFunctionOpen.GetRefData(40);
        if (refData.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
            result = false;
        }
        else {
            if (this.canAwardDailyQuestList.Count > 0) {
                result = true;
            }
            else {
                result = false;
            }
        }
        return result;
    }
    /// <summary>
    /// First gated by the team level of function-open entry 42. Then it is true if any achievement
    /// is claimable or, when a point threshold is pending, the summed points reach it. Example:
    /// nextAchievementPoint 100 and 120 current points give true even with an empty list. With
    /// nextAchievementPoint 0 only the list counts.
    /// </summary>
    public bool CanAchievementAward() {
        bool result = false;
        RefFunctionOpen refData = RefFunctionOpen.GetRefData(42);
        if (refData.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
            result = false;
        }
        else {
            if (this.nextAchievementPoint > 0) {
                result = (this.canAwardAchievementList.Count > 0 || this.CurrentAchievementPoint >= this.nextAchievementPoint);
            }
            else {
                result = (this.canAwardAchievementList.Count > 0);
            }
        }
        return result;
    }
    /// <summary>
    /// An achievement content counts as completed only when the last id of its chain is among the
    /// claimed ids. Chain 501, 502, 503 with 503 claimed gives true; with 502 claimed it gives
    /// false. ContainsValue scans every content's claimed id, and the chain must not be empty since
    /// its last element is read.
    /// </summary>
    public bool IsAchievementCompleted(QuestContent _content) {
        System.Collections.Generic.List<int> questListByContent = RefQuest.GetQuestListByContent(_content);
        return this.completedAchievementDict.ContainsValue(questListByContent[questListByContent.Count - 1]);
    }
    /// <summary>
    /// Returns the live list, not a copy, so entries removed by AddShowedAchievementToServer
    /// disappear from what the caller holds.
    /// </summary>
    public System.Collections.Generic.List<int> GetWaitForShowAchievementList() {
        return this.waitShowAchieventList;
    }
    /// <summary>
    /// Claims one quest. Binding content goes through the SDK binding request and everything else
    /// through the complete request. Both responses carry TaskQueryCompleteOk and are handled the
    /// same way. The callback receives true after local state is updated, or false on OpNg.
    /// </summary>
    public void RequestQuestReward(int _questId, System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestQuestRewardCallBack = _callBack;
        RefQuest refData = RefQuest.GetRefData(_questId);
        if (refData.questContent == QuestContent.MLBinding) {
            ProtoSender.Send_RequestQuestSDKBinding(_questId, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestTaskFinishBind));
        }
        else {
            ProtoSender.Send_RequestQuestComplete(_questId, new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestQuestComplete));
        }
    }
    /// <summary>
    /// Asks for the claimed main-line ids. The response merges them and builds the current list,
    /// which also initializes the counter's main-line counts the first time.
    /// </summary>
    public void RequestMainLineQuest(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestMainLineQuestCallBack = _callBack;
        ProtoSender.Send_RequestMainLineQuest(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestMainLineQuest));
    }
    /// <summary>
    /// Asks for claimed achievements and the shown-achievement record; that response is what
    /// enables the wait-to-show queue.
    /// </summary>
    public void RequestAchievement(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestAchievementCallBack = _callBack;
        ProtoSender.Send_RequestAchievement(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestAchievement));
    }
    /// <summary>
    /// Asks for the day's claimed daily quests and liveness point; the response replaces the daily
    /// claimed set.
    /// </summary>
    public void RequestDailyQuest(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestDailyQuestCallBack = _callBack;
        ProtoSender.Send_RequestDailyQuest(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestDailyQuest));
    }
    /// <summary>
    /// Asks for per-category achievement points and the next point threshold.
    /// </summary>
    public void RequestAchievementPandect(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestAchievementPandectCallBack = _callBack;
        ProtoSender.Send_RequestAchievementPandect(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestAchievementPandect));
    }
    /// <summary>
    /// Claims the achievement point reward; the response sets the next threshold and grants the box
    /// reward.
    /// </summary>
    public void RequestAchievementPointAward(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestAchievementPointAwardCallBack = _callBack;
        ProtoSender.Send_RequestAchievementPointAward(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestAchievementScoreRewards));
    }
    /// <summary>
    /// Claims the next daily liveness reward; the response moves GotDailyLivenessPoint forward
    /// locally and grants the items.
    /// </summary>
    public void RequestDailyLivenessAward(System.Action<bool> _callBack) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        this.requestDailyLivenessAwardCallBack = _callBack;
        ProtoSender.Send_RequestTaskQueryDailyVitalityRewards(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.OnRecv_RequestDailyLivenessAward));
    }
    /// <summary>
    /// Unlike the other requests, it sends without checking isInQuiring, though it still sets the
    /// flag, which its response handler clears. The response amends the guide id before storing it.
    /// </summary>
    public void RequestMainLineGuideId(System.Action<bool> _callBack) {
        this.isInQuiring = true;
        this.requestMainLineGuideIdCallBack = _callBack;
        ProtoSender.Send_RequestMainLineGuideId(new System.Action<NetClient.ProtoSend, NetClient.ProtoRecv>(this.RequestMainLineGuideIdCallBack));
    }
    /// <summary>
    /// Stores the guide step on the server. The claim handlers clear isInQuiring before calling
    /// this, so from there it is sent. If another request is in flight, it returns without sending.
    /// For any response code the flag is cleared and the optional callback runs.
    /// </summary>
    private void RequestSetMainLineGuideId(int _guideId, System.Action _callBack = null) {
        if (this.isInQuiring) {
            return;
        }
        this.isInQuiring = true;
        ProtoSender.Send_SetMainLineGuideId(_guideId, delegate(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
            this.isInQuiring = false;
            if (_callBack != null) {
                _callBack();
            }
        });
    }
    /// <summary>
    /// Moves an achievement from the waiting list to the shown list, then sends the whole shown
    /// list rather than the one id, joined with semicolons: shown ids 7 and 9 are sent as 7;9.
    /// Calling it twice with the same id sends the same list again without duplicating the id. No
    /// response handler is passed.
    /// </summary>
    public void AddShowedAchievementToServer(int _id) {
        if (this.waitShowAchieventList.Contains(_id)) {
            this.waitShowAchieventList.Remove(_id);
        }
        if (!this.haveShowAchieventList.Contains(_id)) {
            this.haveShowAchieventList.Add(_id);
        }
        string[] shownIdTexts = new string[this.haveShowAchieventList.Count];
        for (int i = 0; i < this.haveShowAchieventList.Count; i++) {
            shownIdTexts[i] = this.haveShowAchieventList[i].ToString();
        }
        ProtoSender.Send_StoreAhievementShow(string.Join(";", shownIdTexts), null);
    }
    /// <summary>
    /// Handles a quest claim response. OpNg calls the callback with false; a success code other
    /// than TaskQueryCompleteOk only clears the busy flag and calls nothing. On success the rewards
    /// go into ItemManager and the award window opens. The claimed id is then read from the sent
    /// request body, and the local lists for the quest's type are updated before the callback gets
    /// true.
    /// </summary>
    private void OnRecv_RequestQuestComplete(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        // Cleared first so that requests started by the callback, or by RequestSetMainLineGuideId
        // below, are not refused.
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryCompleteOk) {
                NetClient.TaskQueryCompleteOk taskQueryCompleteOk = new NetClient.TaskQueryCompleteOk();
                _protoRecv.UnPack(taskQueryCompleteOk);
                Singleton<ItemManager>.Instance.AddHeroList(taskQueryCompleteOk._rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(taskQueryCompleteOk._rewards._equip_set);
                AwardReceiveBiz data = new AwardReceiveBiz(taskQueryCompleteOk._rewards._hero_set, taskQueryCompleteOk._rewards._equip_set, taskQueryCompleteOk._rewards._item_set, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", data, null);
                NetClient.TaskQueryComplete taskQueryComplete = (NetClient.TaskQueryComplete)_protoSend.ProtoBody;
                int questId = (int)taskQueryComplete._task_id;
                RefQuest refData = RefQuest.GetRefData(questId);
                QuestType questType = refData.questType;
                switch (questType) {
                case QuestType.mainLine: {
                    // If the claimed quest is the one the guide points to, the guide moves to the
                    // next step whose quest is not yet claimed, and that step is stored on the
                    // server. Example: guide steps 1, 2, 3 with quests 1001, 1002, 1003; claiming
                    // 1001 while on step 1 moves the guide to step 2.
                    RefQuestGuide currentGuide = RefQuestGuide.GetRefData(this.questGuideId);
                    if (currentGuide.questId == refData.id) {
                        this.questGuideId = this.GetNextGuideId(this.questGuideId);
                        this.RequestSetMainLineGuideId(this.questGuideId, null);
                    }
                    // The claimed id must be recorded before the rebuild, which derives each
                    // content's next quest from this dictionary.
                    this.completedMainLineDict[refData.questContent] = questId;
                    this.mainLineDict = this.RefreshMainLineQuestList(this.completedMainLineDict);
                    // During the rebuild the counter still saw the previous dictionary, whose
                    // entry was the claimed quest. The count is therefore recomputed here against
                    // the requirements of the new current quest.
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    // Rebuilds the claimable list from scratch and raises
                    // MainLineQuestRefreshEvent. This drops the claimed content unless its next
                    // quest is already complete.
                    this.RefreshCanAwardMainLineList();
                    if (this.QuestGuideRefreshEvent != null) {
                        this.QuestGuideRefreshEvent();
                    }
                    break;
                }
                // Daily claims follow the same order as main-line ones (record, rebuild, recount,
                // rebuild claimable list), without any guide step.
                case QuestType.daily:
                    this.completedDailyQuestDict[refData.questContent] = questId;
                    this.dailyQuestDict = this.RefreshDailyQuestList(this.completedDailyQuestDict);
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    this.RefreshCanAwardDailyList();
                    break;
                case QuestType.achievement:
                    this.completedAchievementDict[refData.questContent] = questId;
                    this.achievementDict = this.RefreshAchievementList(this.completedAchievementDict);
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    this.RefreshCanAwardAchievementList();
                    // Adds the claimed achievement's points to its category locally, so
                    // CurrentAchievementPoint and CanAchievementAward change without a pandect
                    // request. The category key must already exist.
                    this.catgeoryAchievementPoint[refData.category] = this.catgeoryAchievementPoint[refData.category] + refData.achievementPoint;
                    break;
                }
                // A null callback is allowed; the state above is updated either way.
                if (this.requestQuestRewardCallBack != null) {
                    this.requestQuestRewardCallBack(true);
                }
            }
        }
        else if (this.requestQuestRewardCallBack != null) {
            this.requestQuestRewardCallBack(false);
        }
    }
    /// <summary>
    /// Binding claim response, handled like OnRecv_RequestQuestComplete. The only difference is
    /// that the claimed id is read from a TaskFinishBind request body.
    /// </summary>
    private void OnRecv_RequestTaskFinishBind(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryCompleteOk) {
                NetClient.TaskQueryCompleteOk taskQueryCompleteOk = new NetClient.TaskQueryCompleteOk();
                _protoRecv.UnPack(taskQueryCompleteOk);
                Singleton<ItemManager>.Instance.AddHeroList(taskQueryCompleteOk._rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(taskQueryCompleteOk._rewards._equip_set);
                AwardReceiveBiz data = new AwardReceiveBiz(taskQueryCompleteOk._rewards._hero_set, taskQueryCompleteOk._rewards._equip_set, taskQueryCompleteOk._rewards._item_set, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", data, null);
                NetClient.TaskFinishBind taskFinishBind = (NetClient.TaskFinishBind)_protoSend.ProtoBody;
                int questId = (int)taskFinishBind._task_id;
                RefQuest refData = RefQuest.GetRefData(questId);
                QuestType questType = refData.questType;
                switch (questType) {
                case QuestType.mainLine: {
                    RefQuestGuide currentGuide = RefQuestGuide.GetRefData(this.questGuideId);
                    if (currentGuide.questId == refData.id) {
                        this.questGuideId = this.GetNextGuideId(this.questGuideId);
                        this.RequestSetMainLineGuideId(this.questGuideId, null);
                    }
                    // Recorded before the rebuild, then recounted afterwards, for the same reasons
                    // as in the normal claim handler.
                    this.completedMainLineDict[refData.questContent] = questId;
                    this.mainLineDict = this.RefreshMainLineQuestList(this.completedMainLineDict);
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    this.RefreshCanAwardMainLineList();
                    if (this.QuestGuideRefreshEvent != null) {
                        this.QuestGuideRefreshEvent();
                    }
                    break;
                }
                case QuestType.daily:
                    this.completedDailyQuestDict[refData.questContent] = questId;
                    this.dailyQuestDict = this.RefreshDailyQuestList(this.completedDailyQuestDict);
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    this.RefreshCanAwardDailyList();
                    break;
                case QuestType.achievement:
                    this.completedAchievementDict[refData.questContent] = questId;
                    this.achievementDict = this.RefreshAchievementList(this.completedAchievementDict);
                    if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refData.questContent);
                    }
                    this.RefreshCanAwardAchievementList();
                    this.catgeoryAchievementPoint[refData.category] = this.catgeoryAchievementPoint[refData.category] + refData.achievementPoint;
                    break;
                }
                if (this.requestQuestRewardCallBack != null) {
                    this.requestQuestRewardCallBack(true);
                }
            }
        }
        else if (this.requestQuestRewardCallBack != null) {
            this.requestQuestRewardCallBack(false);
        }
    }
    /// <summary>
    /// Handles the main-line list. The server's claimed ids are merged into the existing dictionary
    /// rather than replacing it, so locally recorded claims missing from the response remain. After
    /// the rebuild, the counter's main-line counts are computed once; this needs mainLineDict
    /// already assigned, because each count reads its current quest. The guide id is then amended
    /// against the claimed set, locally only.
    /// </summary>
    private void OnRecv_RequestMainLineQuest(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryMainLineOk) {
                NetClient.TaskQueryMainLineOk taskQueryMainLineOk = new NetClient.TaskQueryMainLineOk();
                _protoRecv.UnPack(taskQueryMainLineOk);
                this.NeverRequestMainLineQuestList = false;
                System.Collections.Generic.List<NetClient.TaskMainLine> _main_line = taskQueryMainLineOk._main_line;
                // Each entry pairs a content number with its last claimed quest id. A later entry
                // for the same content overwrites an earlier one.
                for (int i = 0; i < _main_line.Count; i++) {
                    QuestContent key = (QuestContent)_main_line[i]._type;
                    int value = (int)_main_line[i]._task_id;
                    this.completedMainLineDict[key] = value;
                }
                this.mainLineDict = this.RefreshMainLineQuestList(this.completedMainLineDict);
                // Only the first response initializes client counts; later ones rely on the event
                // handlers and the rebuild's recounts.
                if (!this.questDataSubscribe.mainLineCountInited) {
                    this.questDataSubscribe.InitClientQuestCount(QuestType.mainLine);
                }
                this.RefreshCanAwardMainLineList();
                // A guide step whose quest is already claimed is moved forward, and a step not
                // found in the guide list restarts from the first open one. Nothing is sent to the
                // server here.
                int amendedGuideId = this.AmendGuideId(this.questGuideId);
                if (amendedGuideId != this.questGuideId) {
                    this.questGuideId = amendedGuideId;
                }
                if (this.QuestGuideRefreshEvent != null) {
                    this.QuestGuideRefreshEvent();
                }
                if (this.requestMainLineQuestCallBack != null) {
                    this.requestMainLineQuestCallBack(true);
                }
            }
        }
        else if (this.requestMainLineQuestCallBack != null) {
            this.requestMainLineQuestCallBack(false);
        }
    }
    /// <summary>
    /// Handles the achievement list: marks it as received, reloads the shown ids, merges claimed
    /// ids by content, rebuilds the current achievements, initializes achievement counts once and
    /// recomputes the claimable list.
    /// </summary>
    private void OnRecv_RequestAchievement(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryAchievementOk) {
                NetClient.TaskQueryAchievementOk taskQueryAchievementOk = new NetClient.TaskQueryAchievementOk();
                _protoRecv.UnPack(taskQueryAchievementOk);
                this.neverRequestAchievementList = false;
                // The shown list is replaced, not merged. Each piece of the show info must parse
                // as an integer, or int.Parse throws. Example: 3;8 loads 3 and 8.
                this.haveShowAchieventList.Clear();
                if (!string.IsNullOrEmpty(taskQueryAchievementOk._show_info)) {
                    string[] shownIdTexts = taskQueryAchievementOk._show_info.Split(new char[] {
                        ';'
                    });
                    for (int i = 0; i < shownIdTexts.Length; i++) {
                        this.haveShowAchieventList.Add(int.Parse(shownIdTexts[i]));
                    }
                }
                // Each claimed id's content comes from its ref data; if several ids of one content
                // arrive, the last one in the list wins.
                for (int j = 0; j < taskQueryAchievementOk._completes.Count; j++) {
                    int id = (int)taskQueryAchievementOk._completes[j];
                    QuestContent questContent = RefQuest.GetRefData(id).questContent;
                    this.completedAchievementDict[questContent] = id;
                }
                this.achievementDict = this.RefreshAchievementList(this.completedAchievementDict);
                if (!this.questDataSubscribe.achievementCountInited) {
                    this.questDataSubscribe.InitClientQuestCount(QuestType.achievement);
                }
                this.RefreshCanAwardAchievementList();
                if (this.requestAchievementCallBack != null) {
                    this.requestAchievementCallBack(true);
                }
            }
        }
        else if (this.requestAchievementCallBack != null) {
            this.requestAchievementCallBack(false);
        }
    }
    /// <summary>
    /// Handles the daily list. Unlike the main-line and achievement handlers, it clears the claimed
    /// dictionary first, so the response alone defines which daily quests are claimed. It stores
    /// the liveness point as sent.
    /// </summary>
    private void OnRecv_RequestDailyQuest(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryDailyOk) {
                NetClient.TaskQueryDailyOk taskQueryDailyOk = new NetClient.TaskQueryDailyOk();
                _protoRecv.UnPack(taskQueryDailyOk);
                this.GotDailyLivenessPoint = taskQueryDailyOk._progress;
                this.completedDailyQuestDict.Clear();
                for (int i = 0; i < taskQueryDailyOk._completes.Count; i++) {
                    int id = (int)taskQueryDailyOk._completes[i];
                    QuestContent questContent = RefQuest.GetRefData(id).questContent;
                    this.completedDailyQuestDict[questContent] = id;
                }
                this.dailyQuestDict = this.RefreshDailyQuestList(this.completedDailyQuestDict);
                this.RefreshCanAwardDailyList();
                if (this.requestDailyQuestCallBack != null) {
                    this.requestDailyQuestCallBack(true);
                }
            }
        }
        else if (this.requestDailyQuestCallBack != null) {
            this.requestDailyQuestCallBack(false);
        }
    }
    /// <summary>
    /// Stores the next point threshold and overwrites each listed category's points with the server
    /// value. Categories absent from the response keep their previous value.
    /// </summary>
    private void OnRecv_RequestAchievementPandect(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryAchievementPandectOk) {
                NetClient.TaskQueryAchievementPandectOk taskQueryAchievementPandectOk = new NetClient.TaskQueryAchievementPandectOk();
                _protoRecv.UnPack(taskQueryAchievementPandectOk);
                this.nextAchievementPoint = (int)taskQueryAchievementPandectOk._point;
                for (int i = 0; i < taskQueryAchievementPandectOk._achievements.Count; i++) {
                    this.catgeoryAchievementPoint[(QuestCategory)taskQueryAchievementPandectOk._achievements[i]._type] = (int)taskQueryAchievementPandectOk._achievements[i]._val;
                }
                if (this.requestAchievementPandectCallBack != null) {
                    this.requestAchievementPandectCallBack(true);
                }
            }
        }
        else if (this.requestAchievementPandectCallBack != null) {
            this.requestAchievementPandectCallBack(false);
        }
    }
    /// <summary>
    /// The next threshold is replaced from the response, but category points are left unchanged.
    /// CanAchievementAward therefore compares the same total against the new threshold.
    /// </summary>
    private void OnRecv_RequestAchievementScoreRewards(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryAchievementScoreRewardsOk2) {
                NetClient.TaskQueryAchievementScoreRewardsOk2 taskQueryAchievementScoreRewardsOk = new NetClient.TaskQueryAchievementScoreRewardsOk2();
                _protoRecv.UnPack(taskQueryAchievementScoreRewardsOk);
                this.nextAchievementPoint = (int)taskQueryAchievementScoreRewardsOk._point;
                Singleton<ItemManager>.Instance.AddHeroList(taskQueryAchievementScoreRewardsOk._box_reward._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(taskQueryAchievementScoreRewardsOk._box_reward._equip_set);
                AwardReceiveBiz data = new AwardReceiveBiz(taskQueryAchievementScoreRewardsOk._box_reward._hero_set, taskQueryAchievementScoreRewardsOk._box_reward._equip_set, taskQueryAchievementScoreRewardsOk._box_reward._item_set, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", data, null);
                if (this.requestAchievementPointAwardCallBack != null) {
                    this.requestAchievementPointAwardCallBack(true);
                }
            }
        }
        else if (this.requestAchievementPointAwardCallBack != null) {
            this.requestAchievementPointAwardCallBack(false);
        }
    }
    /// <summary>
    /// The response carries only rewards, so the liveness point is moved forward locally to the
    /// value RefDailyPointReward returns for the current point. A return of 0 leaves it unchanged.
    /// </summary>
    private void OnRecv_RequestDailyLivenessAward(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode != NetClient.InCodes.OpNg) {
            if (_protoRecv.InCode == NetClient.InCodes.TaskQueryDailyVitalityRewardsOk2) {
                NetClient.TaskQueryDailyVitalityRewardsOk2 taskQueryDailyVitalityRewardsOk = new NetClient.TaskQueryDailyVitalityRewardsOk2();
                _protoRecv.UnPack(taskQueryDailyVitalityRewardsOk);
                int nextDailyAwardPoint = RefDailyPointReward.GetNextDailyAwardPoint(this.GotDailyLivenessPoint);
                if (nextDailyAwardPoint != 0) {
                    this.GotDailyLivenessPoint = nextDailyAwardPoint;
                }
                Singleton<ItemManager>.Instance.AddHeroList(taskQueryDailyVitalityRewardsOk._rewards._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(taskQueryDailyVitalityRewardsOk._rewards._equip_set);
                AwardReceiveBiz data = new AwardReceiveBiz(taskQueryDailyVitalityRewardsOk._rewards._hero_set, taskQueryDailyVitalityRewardsOk._rewards._equip_set, taskQueryDailyVitalityRewardsOk._rewards._item_set, null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", data, null);
                if (this.requestDailyLivenessAwardCallBack != null) {
                    this.requestDailyLivenessAwardCallBack(true);
                }
            }
        }
        else if (this.requestDailyLivenessAwardCallBack != null) {
            this.requestDailyLivenessAwardCallBack(false);
        }
    }
    /// <summary>
    /// Stores the server's guide step after passing it through AmendGuideId, so an unknown or
    /// already covered step is corrected on load. Any code other than TaskRequireGuideDataOk gives
    /// the callback false.
    /// </summary>
    private void RequestMainLineGuideIdCallBack(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv) {
        this.isInQuiring = false;
        if (_protoRecv.InCode == NetClient.InCodes.TaskRequireGuideDataOk) {
            NetClient.TaskRequireGuideDataOk taskRequireGuideDataOk = new NetClient.TaskRequireGuideDataOk();
            _protoRecv.UnPack(taskRequireGuideDataOk);
            this.questGuideId = this.AmendGuideId((int)taskRequireGuideDataOk._guide_id);
            if (this.requestMainLineGuideIdCallBack != null) {
                this.requestMainLineGuideIdCallBack(true);
            }
        }
        else if (_protoRecv.InCode == NetClient.InCodes.OpNg) {
            if (this.requestMainLineGuideIdCallBack != null) {
                this.requestMainLineGuideIdCallBack(false);
            }
        }
        else if (this.requestMainLineGuideIdCallBack != null) {
            this.requestMainLineGuideIdCallBack(false);
        }
    }
    /// <summary>
    /// The pushed type and value go to the counter, which stores the value and calls
    /// BroadcastCountRefresh.
    /// </summary>
    private void OnTaskGlobalCountNotify(NetClient.ProtoRecv _protoRecv) {
        NetClient.TaskGlobalCountNotify taskGlobalCountNotify = new NetClient.TaskGlobalCountNotify();
        _protoRecv.UnPack(taskGlobalCountNotify);
        QuestServerCountType t = (QuestServerCountType)taskGlobalCountNotify._etype;
        int val = (int)taskGlobalCountNotify._value;
        this.questDataSubscribe.RefreshServerQuestCount(t, val);
    }
    /// <summary>
    /// Team level decides which quests pass the unlock filter, so all three current dictionaries
    /// are rebuilt. After each rebuild the client counts for every current content are recomputed,
    /// since the rebuild counted against the previous dictionary. The claimable list is then
    /// rebuilt. The guide event fires after the main-line part; the counter keeps its own team
    /// level handler for the team level count.
    /// </summary>
    private void OnTeamLevelChange(int _level) {
        this.mainLineDict = this.RefreshMainLineQuestList(this.completedMainLineDict);
        foreach (QuestContent current in this.mainLineDict.Keys) {
            if (QuestModel.QuestDataCounter.IsClientCount(current)) {
                this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)current);
            }
        }
        this.RefreshCanAwardMainLineList();
        if (this.QuestGuideRefreshEvent != null) {
            this.QuestGuideRefreshEvent();
        }
        this.dailyQuestDict = this.RefreshDailyQuestList(this.completedDailyQuestDict);
        foreach (QuestContent current in this.dailyQuestDict.Keys) {
            if (QuestModel.QuestDataCounter.IsClientCount(current)) {
                this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)current);
            }
        }
        this.RefreshCanAwardDailyList();
        this.achievementDict = this.RefreshAchievementList(this.completedAchievementDict);
        foreach (QuestContent current in this.achievementDict.Keys) {
            if (QuestModel.QuestDataCounter.IsClientCount(current)) {
                this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)current);
            }
        }
        this.RefreshCanAwardAchievementList();
    }
    /// <summary>
    /// Builds a new main-line dictionary from a claimed-id dictionary. A claimed content gets the
    /// next id in its chain, and a finished chain (next id 0) leaves the content out. An unclaimed
    /// content gets its chain's first id. Either way the quest is kept only if its unlock level is
    /// at most the team level. Example: chain 1001, 1002, 1003 with 1002 claimed and 1003 unlocking
    /// at 25 gives nothing at team level 20, and 1003 at 25.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> RefreshMainLineQuestList(System.Collections.Generic.Dictionary<QuestContent, int> _completedDict) {
        System.Collections.Generic.Dictionary<QuestContent, int> dictionary = new System.Collections.Generic.Dictionary<QuestContent, int>();
        int questId = 0;
        RefQuest refQuest = null;
        for (int i = 0; i < RefQuestBase.GetQuestContentList(QuestType.mainLine).Count; i++) {
            QuestContent questContent = RefQuestBase.GetQuestContentList(QuestType.mainLine)[i];
            // The binding content is skipped unless ThirdPlatformManager reports a bind task.
            if (questContent != QuestContent.MLBinding || Singleton<ThirdPlatformManager>.Instance.GetIsHaveBindTask()) {
                if (_completedDict.ContainsKey(questContent)) {
                    questId = _completedDict[questContent];
                    questId = this.GetNextQuestIdByContent(questContent, questId);
                    if (questId > 0) {
                        refQuest = RefQuest.GetRefData(questId);
                        if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                            dictionary.Add(questContent, questId);
                            // This recount runs while mainLineDict still holds the previous
                            // dictionary, which is why callers recount again after assigning the
                            // result.
                            this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                        }
                    }
                }
                else {
                    // A content whose chain is null or empty is left out.
                    System.Collections.Generic.List<int> questListByContent = RefQuest.GetQuestListByContent(questContent);
                    if (questListByContent != null && questListByContent.Count > 0) {
                        questId = questListByContent[0];
                        refQuest = RefQuest.GetRefData(questId);
                        if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                            dictionary.Add(questContent, questId);
                            this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                        }
                    }
                }
            }
        }
        return dictionary;
    }
    /// <summary>
    /// Clears and refills the claimable main-line list from the counter's progress for each current
    /// quest. It then raises MainLineQuestRefreshEvent even when nothing changed.
    /// </summary>
    private void RefreshCanAwardMainLineList() {
        int id = 0;
        this.canAwardMainLineList.Clear();
        foreach (QuestContent current in this.mainLineDict.Keys) {
            id = this.mainLineDict[current];
            QuestProgress questProgress = this.questDataSubscribe.GetQuestProgress(id);
            if (questProgress.IsCompleted() && !this.canAwardMainLineList.Contains(current)) {
                this.canAwardMainLineList.Add(current);
            }
        }
        if (this.MainLineQuestRefreshEvent != null) {
            this.MainLineQuestRefreshEvent();
        }
    }
    /// <summary>
    /// Same rules as the main-line rebuild, applied to daily contents. The difference is that the
    /// community share content needs function-open entry 64 or 76 to be open.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> RefreshDailyQuestList(System.Collections.Generic.Dictionary<QuestContent, int> _completedDict) {
        System.Collections.Generic.Dictionary<QuestContent, int> dictionary = new System.Collections.Generic.Dictionary<QuestContent, int>();
        int questId = 0;
        RefQuest refQuest = null;
        for (int i = 0; i < RefQuestBase.GetQuestContentList(QuestType.daily).Count; i++) {
            QuestContent questContent = RefQuestBase.GetQuestContentList(QuestType.daily)[i];
            if (questContent != QuestContent.DailyCommunityShare || RefFunctionOpen.IsFunctionOpen(64) || RefFunctionOpen.IsFunctionOpen(76)) {
                if (_completedDict.ContainsKey(questContent)) {
                    questId = _completedDict[questContent];
                    questId = this.GetNextQuestIdByContent(questContent, questId);
                    if (questId > 0) {
                        refQuest = RefQuest.GetRefData(questId);
                        if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                            dictionary.Add(questContent, questId);
                            this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                        }
                    }
                }
                else {
                    System.Collections.Generic.List<int> questListByContent = RefQuest.GetQuestListByContent(questContent);
                    if (questListByContent != null && questListByContent.Count > 0) {
                        questId = questListByContent[0];
                        refQuest = RefQuest.GetRefData(questId);
                        if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                            dictionary.Add(questContent, questId);
                            this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                        }
                    }
                }
            }
        }
        return dictionary;
    }
    /// <summary>
    /// Clears and refills the claimable daily list, then raises DailyQuestRefreshEvent.
    /// </summary>
    private void RefreshCanAwardDailyList() {
        int id = 0;
        this.canAwardDailyQuestList.Clear();
        foreach (QuestContent current in this.dailyQuestDict.Keys) {
            id = this.dailyQuestDict[current];
            QuestProgress questProgress = this.GetQuestProgress(id);
            if (questProgress.IsCompleted() && !this.canAwardDailyQuestList.Contains(current)) {
                this.canAwardDailyQuestList.Add(current);
            }
        }
        if (this.DailyQuestRefreshEvent != null) {
            this.DailyQuestRefreshEvent();
        }
    }
    /// <summary>
    /// Same rules as the main-line rebuild, applied to achievement contents, with no content
    /// excluded.
    /// </summary>
    private System.Collections.Generic.Dictionary<QuestContent, int> RefreshAchievementList(System.Collections.Generic.Dictionary<QuestContent, int> _completedDict) {
        System.Collections.Generic.Dictionary<QuestContent, int> dictionary = new System.Collections.Generic.Dictionary<QuestContent, int>();
        int questId = 0;
        RefQuest refQuest = null;
        for (int i = 0; i < RefQuestBase.GetQuestContentList(QuestType.achievement).Count; i++) {
            QuestContent questContent = RefQuestBase.GetQuestContentList(QuestType.achievement)[i];
            if (_completedDict.ContainsKey(questContent)) {
                questId = _completedDict[questContent];
                questId = this.GetNextQuestIdByContent(questContent, questId);
                if (questId > 0) {
                    refQuest = RefQuest.GetRefData(questId);
                    if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                        dictionary.Add(questContent, questId);
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                    }
                }
            }
            else {
                System.Collections.Generic.List<int> questListByContent = RefQuest.GetQuestListByContent(questContent);
                if (questListByContent != null && questListByContent.Count > 0) {
                    questId = questListByContent[0];
                    refQuest = RefQuest.GetRefData(questId);
                    if (refQuest.unlockLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value) {
                        dictionary.Add(questContent, questId);
                        this.questDataSubscribe.RefreshClientQuestCount((QuestClientCountType)refQuest.questContent);
                    }
                }
            }
        }
        return dictionary;
    }
    /// <summary>
    /// Clears and refills the claimable achievement list, then raises AchievementRefreshEvent.
    /// </summary>
    private void RefreshCanAwardAchievementList() {
        int id = 0;
        this.canAwardAchievementList.Clear();
        foreach (QuestContent current in this.achievementDict.Keys) {
            id = this.achievementDict[current];
            QuestProgress questProgress = this.GetQuestProgress(id);
            if (questProgress.IsCompleted() && !this.canAwardAchievementList.Contains(current)) {
                this.canAwardAchievementList.Add(current);
            }
        }
        if (this.AchievementRefreshEvent != null) {
            this.AchievementRefreshEvent();
        }
    }
    /// <summary>
    /// Queues an achievement for display when a count change completes it. The checks run in order:
    /// the achievement list has arrived, the content has a current achievement, its progress is
    /// complete, and its id is neither shown nor already waiting. Only then is the id added and
    /// true returned with the id in the out parameter; otherwise the out value is 0.
    /// </summary>
    private bool TryAddWaitForShowAchievement(QuestContent _content, out int _questId) {
        _questId = 0;
        int id = 0;
        if (this.neverRequestAchievementList) {
            return false;
        }
        id = this.GetAchievementId(_content);
        if (id <= 0) {
            return false;
        }
        QuestProgress questProgress = this.GetQuestProgress(id);
        if (!questProgress.IsCompleted()) {
            return false;
        }
        if (this.haveShowAchieventList.Contains(id)) {
            return false;
        }
        if (this.waitShowAchieventList.Contains(id)) {
            return false;
        }
        this.waitShowAchieventList.Add(id);
        _questId = id;
        return true;
    }
    /// <summary>
    /// GetQuestListByContent must return a list for the content, since IndexOf is called on it
    /// directly.
    /// </summary>
    private int GetNextQuestIdByContent(QuestContent _content, int _id) {
        int result = 0;
        System.Collections.Generic.List<int> questListByContent = RefQuest.GetQuestListByContent(_content);
        // IndexOf returns -1 for an id not in the chain, so nextIndex becomes 0 and the first quest of
        // the chain is returned; for the last id nextIndex equals Count and the result stays 0, which
        // callers treat as "chain finished".
        int nextIndex = questListByContent.IndexOf(_id) + 1;
        if (nextIndex <= questListByContent.Count - 1) {
            result = questListByContent[nextIndex];
        }
        return result;
    }
    /// <summary>
    /// Turns a stored guide id into a valid step. An id outside the guide list starts at the first
    /// step; an id inside it is kept. In both cases, if that step's quest is already claimed,
    /// GetNextGuideId moves on to the next unclaimed step. An empty guide list gives 0. Example:
    /// steps 1, 2, 3 and stored 0 start at 1; with step 1's quest claimed the result is 2.
    /// </summary>
    private int AmendGuideId(int _currentGuideId) {
        int result = 0;
        System.Collections.Generic.List<int> allGuide = RefQuestGuide.GetAllGuide();
        if (allGuide.Count == 0) {
            result = 0;
        }
        else {
            if (!allGuide.Contains(_currentGuideId)) {
                result = allGuide[0];
                RefQuestGuide refData = RefQuestGuide.GetRefData(result);
                if (this.IsMainLineQuestCoverOver(refData.questId)) {
                    result = this.GetNextGuideId(result);
                }
            }
            else {
                result = _currentGuideId;
                RefQuestGuide currentGuide = RefQuestGuide.GetRefData(result);
                if (this.IsMainLineQuestCoverOver(currentGuide.questId)) {
                    result = this.GetNextGuideId(result);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Finds the first step after the current one whose quest is not yet claimed. The last step
    /// maps to itself. An unknown current id, or a scan that finds nothing, falls back to the last
    /// step. Example: steps 1 to 4 with current 1, step 2's quest claimed and step 3's not, give 3;
    /// with steps 2 to 4 all claimed the result is 4.
    /// </summary>
    private int GetNextGuideId(int _currentGuideId) {
        int nextGuideId = 0;
        System.Collections.Generic.List<int> allGuide = RefQuestGuide.GetAllGuide();
        if (allGuide.Count == 0) {
            nextGuideId = 0;
        }
        else if (!allGuide.Contains(_currentGuideId)) {
            nextGuideId = 0;
        }
        else if (allGuide[allGuide.Count - 1] == _currentGuideId) {
            nextGuideId = _currentGuideId;
        }
        else {
            int currentIndex = allGuide.IndexOf(_currentGuideId);
            RefQuestGuide refData;
            for (int i = currentIndex + 1; i < allGuide.Count; i++) {
                refData = RefQuestGuide.GetRefData(allGuide[i]);
                if (!this.IsMainLineQuestCoverOver(refData.questId)) {
                    nextGuideId = allGuide[i];
                    break;
                }
            }
        }
        if (!allGuide.Contains(nextGuideId)) {
            nextGuideId = allGuide[allGuide.Count - 1];
        }
        return nextGuideId;
    }
    /// <summary>
    /// A quest counts as covered when its content's claimed id is at least this id, so the test
    /// relies on ids rising along a chain. With 1002 claimed, 1001 and 1002 are covered and 1003 is
    /// not. A content with no claimed id is never covered.
    /// </summary>
    private bool IsMainLineQuestCoverOver(int _id) {
        RefQuest refData = RefQuest.GetRefData(_id);
        return this.completedMainLineDict.ContainsKey(refData.questContent) && this.completedMainLineDict[refData.questContent] >= _id;
    }
    public delegate void QuestCountHandler(QuestContent _content);
    public delegate void QuestGlobalHandler();
    public delegate void QuestHandler(int _questId);
    /// <summary>
    /// Keeps the progress counts for all quests. Server counts are pushed in by the model; client
    /// counts are computed from hero, equipment, building and account state when game events fire.
    /// Every count change goes through RefreshServerQuestCount or RefreshClientQuestProgress, which
    /// call BroadcastCountRefresh on the owning model.
    /// </summary>
    public class QuestDataCounter {
        private QuestModel model;
        /// <summary>
        /// Server counts by type, filled by InitServerQuestCount and by pushed updates; missing
        /// types read as 0.
        /// </summary>
        private System.Collections.Generic.Dictionary<QuestServerCountType, int> serverQuestCount;
        /// <summary>
        /// Client counts by type, written only by RefreshClientQuestProgress; missing types read as
        /// 0.
        /// </summary>
        private System.Collections.Generic.Dictionary<QuestClientCountType, int> clientQuestCount;
        /// <summary>
        /// UniRx subscriptions made in RegEvent and disposed together in UnRegEvent.
        /// </summary>
        private System.Collections.Generic.List<System.IDisposable> subscribe;
        /// <summary>
        /// Set once by InitClientQuestCount, so the model performs each type's initial count only
        /// on its first list response.
        /// </summary>
        private bool _mainLineCountInited;
        private bool _achievementCountInited;
        public bool mainLineCountInited {
            get {
                return this._mainLineCountInited;
            }
            private set {
                this._mainLineCountInited = value;
            }
        }
        public bool achievementCountInited {
            get {
                return this._achievementCountInited;
            }
            private set {
                this._achievementCountInited = value;
            }
        }
        public QuestDataCounter(QuestModel _model) {
            this.model = _model;
            this.serverQuestCount = new System.Collections.Generic.Dictionary<QuestServerCountType, int>();
            this.clientQuestCount = new System.Collections.Generic.Dictionary<QuestClientCountType, int>();
            this.subscribe = new System.Collections.Generic.List<System.IDisposable>();
            this.mainLineCountInited = false;
            this.achievementCountInited = false;
        }
        /// <summary>
        /// Contents numbered above 160 are counted on the client and the rest come from the server:
        /// 161 is a client count, 160 a server count. The same number is then cast to
        /// QuestClientCountType or QuestServerCountType.
        /// </summary>
        public static bool IsClientCount(QuestContent _questContent) {
            return (int)_questContent > 160;
        }
        /// <summary>
        /// Connects game broadcasts, window messages, the equipment event, the team level stream
        /// and the boss invade event to the handlers that recompute the affected client counts.
        /// EquipGlyStageChange is registered three times, so one message updates the glyph upgrade,
        /// unlock and obtain counts. PersistentMgr must already provide a BossInvadeModel, since
        /// its event is joined here.
        /// </summary>
        public void RegEvent() {
            MsgSender.RegisterMsg(SendType.GetNewHero, new BroadcastCallBack(this.OnGetHero));
            MsgSender.RegisterMsg(SendType.HeroActiveSuccess, new BroadcastCallBack(this.OnGetHero));
            MsgSender.RegisterMsg(SendType.HeroStarUpSuccess, new BroadcastCallBack(this.OnHeroUpStar));
            MsgSender.RegisterMsg(SendType.HeroRankLevelUpSuccess, new BroadcastCallBack(this.OnHeroUpRank));
            WinMsg.RegisterMsg(WinMsgType.SingleRuneInlay, new BroadcastCallBack(this.OnHeroUpRank));
            WinMsg.RegisterMsg(WinMsgType.RuneInlayOnekey, new BroadcastCallBack(this.OnHeroUpRank));
            MsgSender.RegisterMsg(SendType.HeroExpChange, new BroadcastCallBack(this.OnHeroUpLevel));
            MsgSender.RegisterMsg(SendType.StagePassOk, new BroadcastCallBack(this.OnHeroUpLevel));
            MsgSender.RegisterMsg(SendType.HeroSkillUp, new BroadcastCallBack(this.OnHeroSkillUp));
            WinMsg.RegisterMsg(WinMsgType.OnRecv_HeroUpgrage, new BroadcastCallBack(this.OnEquipUpStrengthen));
            WinMsg.RegisterMsg(WinMsgType.EquipRefineSuccess, new BroadcastCallBack(this.OnEquipRefine));
            WinMsg.RegisterMsg(WinMsgType.PutOnEquip, new BroadcastCallBack(this.OnPutOnEquip));
            WinMsg.RegisterMsg(WinMsgType.EquipStarLevelUpSuccess, new BroadcastCallBack(this.OnEquipUpStar));
            WinMsg.RegisterMsg(WinMsgType.PyxBreakSuccess, new BroadcastCallBack(this.OnPyxBreak));
            MsgSender.RegisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipUpGlyphs));
            MsgSender.RegisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipUnLockGlyphs));
            MsgSender.RegisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipObtainGlyphs));
            Singleton<ItemManager>.Instance.AddHeroEquipEvent += new ItemManager.EquipHandler(this.OnGetNewEquip);
            this.subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(delegate(int x) {
                this.OnTeamLevelChange(x);
            }));
            MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, new BroadcastCallBack(this.OnBuildingLevelUp));
            BossInvadeModel bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            bossInvadeModel.BossInvadeBeginEvent += new BIGlobalHandler(this.OnBossInvadeBegin);
            MsgSender.RegisterMsg(SendType.StageFirstPass, new BroadcastCallBack(this.OnStagePass));
            MsgSender.RegisterMsg(SendType.SDKBindingSucceedCallBack, new BroadcastCallBack(this.OnSDKBinding));
        }
        /// <summary>
        /// Removes each registration made in RegEvent using an equal new delegate, and disposes the
        /// team level subscription.
        /// </summary>
        public void UnRegEvent() {
            MsgSender.UnregisterMsg(SendType.GetNewHero, new BroadcastCallBack(this.OnGetHero));
            MsgSender.UnregisterMsg(SendType.HeroActiveSuccess, new BroadcastCallBack(this.OnGetHero));
            MsgSender.UnregisterMsg(SendType.HeroStarUpSuccess, new BroadcastCallBack(this.OnHeroUpStar));
            MsgSender.UnregisterMsg(SendType.HeroRankLevelUpSuccess, new BroadcastCallBack(this.OnHeroUpRank));
            WinMsg.UnregisterMsg(WinMsgType.SingleRuneInlay, new BroadcastCallBack(this.OnHeroUpRank));
            WinMsg.UnregisterMsg(WinMsgType.RuneInlayOnekey, new BroadcastCallBack(this.OnHeroUpRank));
            MsgSender.UnregisterMsg(SendType.HeroExpChange, new BroadcastCallBack(this.OnHeroUpLevel));
            MsgSender.UnregisterMsg(SendType.StagePassOk, new BroadcastCallBack(this.OnHeroUpLevel));
            MsgSender.UnregisterMsg(SendType.HeroSkillUp, new BroadcastCallBack(this.OnHeroSkillUp));
            WinMsg.UnregisterMsg(WinMsgType.OnRecv_HeroUpgrage, new BroadcastCallBack(this.OnEquipUpStrengthen));
            WinMsg.UnregisterMsg(WinMsgType.EquipRefineSuccess, new BroadcastCallBack(this.OnEquipRefine));
            WinMsg.UnregisterMsg(WinMsgType.PutOnEquip, new BroadcastCallBack(this.OnPutOnEquip));
            WinMsg.UnregisterMsg(WinMsgType.PyxBreakSuccess, new BroadcastCallBack(this.OnPyxBreak));
            WinMsg.UnregisterMsg(WinMsgType.EquipStarLevelUpSuccess, new BroadcastCallBack(this.OnEquipUpStar));
            MsgSender.UnregisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipUpGlyphs));
            MsgSender.UnregisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipUnLockGlyphs));
            MsgSender.UnregisterMsg(SendType.EquipGlyStageChange, new BroadcastCallBack(this.OnEquipObtainGlyphs));
            Singleton<ItemManager>.Instance.AddHeroEquipEvent -= new ItemManager.EquipHandler(this.OnGetNewEquip);
            UGUITool.DisposeSubscribeList(this.subscribe);
            MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, new BroadcastCallBack(this.OnBuildingLevelUp));
            BossInvadeModel bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            bossInvadeModel.BossInvadeBeginEvent -= new BIGlobalHandler(this.OnBossInvadeBegin);
            MsgSender.UnregisterMsg(SendType.StageFirstPass, new BroadcastCallBack(this.OnStagePass));
            MsgSender.UnregisterMsg(SendType.SDKBindingSucceedCallBack, new BroadcastCallBack(this.OnSDKBinding));
        }
        /// <summary>
        /// Builds progress for a quest id from its ref data. Client contents use the client count
        /// against requireNum. Server contents use the server count, except the normal and tough
        /// stage contents, whose progress is 1 when the count reaches the first required id and 0
        /// otherwise. Example: stage count 1205 against requireId1[0] 1203 gives progress 1 of
        /// requireNum.
        /// </summary>
        public QuestProgress GetQuestProgress(int _id) {
            QuestProgress result;
            RefQuest refData = RefQuest.GetRefData(_id);
            if (QuestModel.QuestDataCounter.IsClientCount(refData.questContent)) {
                int clientQuestCount = this.GetClientQuestCount((QuestClientCountType)refData.questContent);
                result = new QuestProgress(clientQuestCount, refData.requireNum);
            }
            else {
                int serverQuestCount = this.GetServerQuestCount((QuestServerCountType)refData.questContent);
                if (refData.questContent == QuestContent.MLNormalStage || refData.questContent == QuestContent.MLToughStage) {
                    if (serverQuestCount >= refData.requireId1[0]) {
                        result = new QuestProgress(1, refData.requireNum);
                    }
                    else {
                        result = new QuestProgress(0, refData.requireNum);
                    }
                }
                else {
                    result = new QuestProgress(serverQuestCount, refData.requireNum);
                }
            }
            return result;
        }
        /// <summary>
        /// Overwrites the count of each listed type and keeps types not listed. Unlike pushed
        /// updates, it raises no broadcast.
        /// </summary>
        public void InitServerQuestCount(System.Collections.Generic.List<NetClient.DynamicGlobalCount> _countList) {
            for (int i = 0; i < _countList.Count; i++) {
                QuestServerCountType key = (QuestServerCountType)_countList[i]._etype;
                int value = (int)_countList[i]._count;
                this.serverQuestCount[key] = value;
            }
        }
        /// <summary>
        /// Stores a pushed count and broadcasts it, then logs the type and value. The cast assumes
        /// a server count type and its quest content share the same number.
        /// </summary>
        public void RefreshServerQuestCount(QuestServerCountType _type, int _value) {
            this.serverQuestCount[_type] = _value;
            this.model.BroadcastCountRefresh((QuestContent)_type);
            CatDebugger.Log(string.Format("服务端统计内容更新 :<color=yellow>{0}</color>, 数量:<color=yellow>{1}</color>", _type, _value));
        }
        /// <summary>
        /// Computes the initial client counts for main-line or achievement quests and marks that
        /// type initialized; other types do nothing. Each Update call returns early for contents
        /// without a current quest, so this depends on the model's dictionaries having been rebuilt
        /// first.
        /// </summary>
        public void InitClientQuestCount(QuestType _type) {
            QuestType questType = _type;
            if (questType != QuestType.mainLine) {
                if (questType == QuestType.achievement) {
                    this.UpdateClientCount(QuestClientCountType.AhStageStar);
                    this.UpdateClientCount(QuestClientCountType.AhHeroPart);
                    this.UpdateClientCount(QuestClientCountType.AhHeroNum);
                    this.UpdateClientCount(QuestClientCountType.AhHeroStar);
                    this.UpdateClientCount(QuestClientCountType.AhObtainEquipment);
                    this.UpdateClientCount(QuestClientCountType.AhObtainGlyphsCount);
                    this.UpdateClientCount(QuestClientCountType.AhALLHeroSerendipity);
                    this.achievementCountInited = true;
                }
            }
            else {
                this.UpdateClientCount(QuestClientCountType.MLHeroLevel);
                this.UpdateClientCount(QuestClientCountType.MLTeamLevel);
                this.UpdateClientCount(QuestClientCountType.MLBuildingLevel);
                this.UpdateClientCount(QuestClientCountType.MLHeroRune);
                this.UpdateClientCount(QuestClientCountType.MLHeroSkill);
                this.UpdateClientCount(QuestClientCountType.MLHeroStar);
                this.UpdateClientCount(QuestClientCountType.MLPutOnEquipment);
                this.UpdateClientCount(QuestClientCountType.MLPutOnAtkPyx);
                this.UpdateClientCount(QuestClientCountType.MLPutOnDefPyx);
                this.UpdateClientCount(QuestClientCountType.MLUpStarEquipment);
                this.UpdateClientCount(QuestClientCountType.MLUnlockGlyphs);
                this.UpdateClientCount(QuestClientCountType.MLObtainGlyphs);
                this.UpdateClientCount(QuestClientCountType.MLObtainQualityGlyphs);
                this.UpdateClientCount(QuestClientCountType.MLUpgradeGlyphs);
                this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
                this.UpdateClientCount(QuestClientCountType.MLHeroRuneUp);
                this.UpdateClientCount(QuestClientCountType.MLHeroesRuneUp);
                this.UpdateClientCount(QuestClientCountType.MLHeroesStar);
                this.UpdateClientCount(QuestClientCountType.MLRefineEquipment);
                this.UpdateClientCount(QuestClientCountType.MLUpEquipment);
                this.UpdateClientCount(QuestClientCountType.MLObtainEquipment);
                this.UpdateClientCount(QuestClientCountType.MLBinding);
                this.mainLineCountInited = true;
            }
        }
        /// <summary>
        /// Recomputes one client count from the current game state.
        /// </summary>
        public void RefreshClientQuestCount(QuestClientCountType _type) {
            this.UpdateClientCount(_type);
        }
        /// <summary>
        /// Stores a given value instead of computing it, then broadcasts.
        /// </summary>
        public void RefreshClientQuestCount(QuestClientCountType _type, int _value) {
            this.RefreshClientQuestProgress(_type, _value);
        }
        /// <summary>
        /// Recomputes the hero-based counts that a new or activated hero can change: affinity,
        /// star, hero number and part counts.
        /// </summary>
        private void OnGetHero(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
            this.UpdateClientCount(QuestClientCountType.MLHeroStar);
            this.UpdateClientCount(QuestClientCountType.MLHeroesStar);
            this.UpdateClientCount(QuestClientCountType.AhHeroNum);
            this.UpdateClientCount(QuestClientCountType.AhHeroPart);
            this.UpdateClientCount(QuestClientCountType.AhHeroStar);
            this.UpdateClientCount(QuestClientCountType.AhALLHeroSerendipity);
            this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
        }
        /// <summary>
        /// Star changes affect the star-based counts and the affinity totals.
        /// </summary>
        private void OnHeroUpStar(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLHeroStar);
            this.UpdateClientCount(QuestClientCountType.MLHeroesStar);
            this.UpdateClientCount(QuestClientCountType.AhHeroStar);
            this.UpdateClientCount(QuestClientCountType.AhALLHeroSerendipity);
            this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
        }
        /// <summary>
        /// Rank and rune messages share this handler, which recomputes the rune and rank counts.
        /// </summary>
        private void OnHeroUpRank(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLHeroRune);
            this.UpdateClientCount(QuestClientCountType.MLHeroRuneUp);
            this.UpdateClientCount(QuestClientCountType.MLHeroesRuneUp);
        }
        /// <summary>
        /// Registered for both experience change and stage pass; recomputes only the hero level
        /// count.
        /// </summary>
        private void OnHeroUpLevel(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLHeroLevel);
        }
        private void OnHeroSkillUp(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLHeroSkill);
        }
        /// <summary>
        /// Counts the heroes in GeneralDefine.HeroList that are activated.
        /// </summary>
        private int GetHeroCount() {
            int heroCount = 0;
            System.Collections.Generic.List<int> heroList = GeneralDefine.HeroList;
            for (int i = 0; i < heroList.Count; i++) {
                if (HeroModule.BizHero.IsHeroActived(heroList[i])) {
                    heroCount++;
                }
            }
            return heroCount;
        }
        /// <summary>
        /// Counts activated heroes whose listed skill slots all reach the level. Slot numbers 1 to
        /// 6 select the special, two moba and three rage levels, and the loop stops at the first
        /// slot below the level. An empty slot list counts every active hero, and a number outside
        /// 1 to 6 leaves the previous result. Example: slots 2 and 4 at level 5, with mobaLevel01 6
        /// and rageLevel01 4, do not count the hero.
        /// </summary>
        private int GetHeroBySkillLevel(System.Collections.Generic.List<int> _skillIndexList, int _level) {
            int heroCount = 0;
            int heroId = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++) {
                heroId = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(heroId)) {
                    SkillTrainData heroSkillTrainData = HeroModule.BizHero.GetHeroSkillTrainData(heroId);
                    bool allSkillsReached = true;
                    for (int j = 0; j < _skillIndexList.Count; j++) {
                        switch (_skillIndexList[j]) {
                        case 1:
                            allSkillsReached = (heroSkillTrainData.specialLevel >= _level);
                            break;
                        case 2:
                            allSkillsReached = (heroSkillTrainData.mobaLevel01 >= _level);
                            break;
                        case 3:
                            allSkillsReached = (heroSkillTrainData.mobaLevel02 >= _level);
                            break;
                        case 4:
                            allSkillsReached = (heroSkillTrainData.rageLevel01 >= _level);
                            break;
                        case 5:
                            allSkillsReached = (heroSkillTrainData.rageLevel02 >= _level);
                            break;
                        case 6:
                            allSkillsReached = (heroSkillTrainData.rageLevel03 >= _level);
                            break;
                        }
                        if (!allSkillsReached) {
                            break;
                        }
                    }
                    if (allSkillsReached) {
                        heroCount++;
                    }
                }
            }
            return heroCount;
        }
        /// <summary>
        /// Counts activated heroes whose star level is at least the given one; a 3-star hero passes
        /// a 3-star threshold.
        /// </summary>
        private int GetHeroCountByStarLevel(int _starLevel) {
            int heroCount = 0;
            int heroId = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++) {
                heroId = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(heroId)) {
                    HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(heroId);
                    if (boHeroData.starLevel >= _starLevel) {
                        heroCount++;
                    }
                }
            }
            return heroCount;
        }
        /// <summary>
        /// Counts activated heroes at or above the given level.
        /// </summary>
        private int GetHeroCountByLevel(int _level) {
            int heroCount = 0;
            int heroId = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++) {
                heroId = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(heroId)) {
                    HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(heroId);
                    if (boHeroData.level >= _level) {
                        heroCount++;
                    }
                }
            }
            return heroCount;
        }
        /// <summary>
        /// Highest rune count on any single activated hero; 0 when no hero is active.
        /// </summary>
        private int GetSingleHeroMaxRuneCount() {
            int maxRuneCount = 0;
            int runeCount = 0;
            int rankLevel = 0;
            RefRankInfo refData;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++) {
                int heroId = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(heroId)) {
                    HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(heroId);
                    runeCount = 0;
                    // rankLevel stays 0, so this loop never runs and only the hero's current rune count
                    // is compared.
                    for (int j = 0; j < rankLevel; j++) {
                        refData = RefRankInfo.GetRefData(heroId, rankLevel);
                        runeCount += refData.RuneID.Count;
                    }
                    runeCount += boHeroData.runeCount;
                    if (runeCount > maxRuneCount) {
                        maxRuneCount = runeCount;
                    }
                }
            }
            return maxRuneCount;
        }
        /// <summary>
        /// Counts activated heroes at or above the given rank level.
        /// </summary>
        private int GetHeroCountByRankLevel(int _rankLevel) {
            int heroCount = 0;
            int heroId = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++) {
                heroId = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(heroId)) {
                    HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(heroId);
                    if (boHeroData.rankLevel >= _rankLevel) {
                        heroCount++;
                    }
                }
            }
            return heroCount;
        }
        private int GetHeroCountByClass(ActorClass _class) {
            int heroCount = 0;
            System.Collections.Generic.List<int> heroList = GeneralDefine.HeroList;
            for (int i = 0; i < heroList.Count; i++) {
                if (HeroModule.BizHero.IsHeroActived(heroList[i])) {
                    RefActor refData = RefActor.GetRefData(heroList[i]);
                    if (refData.Class == (int)_class) {
                        heroCount++;
                    }
                }
            }
            return heroCount;
        }
        /// <summary>
        /// Sums affinity counts over every listed hero, with no activation check.
        /// </summary>
        private int GetAllHeroSerendipity() {
            int affinityCount = 0;
            System.Collections.Generic.List<int> heroList = GeneralDefine.HeroList;
            for (int i = 0; i < heroList.Count; i++) {
                affinityCount += HeroModule.BizHero.GetHeroAffinityCount(heroList[i]);
            }
            return affinityCount;
        }
        private void OnEquipUpStar(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLUpStarEquipment);
        }
        private void OnEquipUpStrengthen(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLUpEquipment);
        }
        /// <summary>
        /// Wearing equipment can change the worn equipment count and both worn pyx counts.
        /// </summary>
        private void OnPutOnEquip(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLPutOnEquipment);
            this.UpdateClientCount(QuestClientCountType.MLPutOnAtkPyx);
            this.UpdateClientCount(QuestClientCountType.MLPutOnDefPyx);
        }
        private void OnEquipRefine(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLRefineEquipment);
        }
        private void OnEquipUnLockGlyphs(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLUnlockGlyphs);
        }
        /// <summary>
        /// Obtaining glyphs feeds both main-line glyph counts and the achievement glyph count.
        /// </summary>
        private void OnEquipObtainGlyphs(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLObtainGlyphs);
            this.UpdateClientCount(QuestClientCountType.MLObtainQualityGlyphs);
            this.UpdateClientCount(QuestClientCountType.AhObtainGlyphsCount);
        }
        private void OnEquipUpGlyphs(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLUpgradeGlyphs);
        }
        /// <summary>
        /// Breaking a pyx recomputes both affinity counts.
        /// </summary>
        private void OnPyxBreak(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.AhALLHeroSerendipity);
            this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
        }
        /// <summary>
        /// Joined through ItemManager.AddHeroEquipEvent instead of a broadcast; recomputes the
        /// equipment and affinity counts.
        /// </summary>
        private void OnGetNewEquip() {
            this.UpdateClientCount(QuestClientCountType.MLObtainEquipment);
            this.UpdateClientCount(QuestClientCountType.AhObtainEquipment);
            this.UpdateClientCount(QuestClientCountType.AhALLHeroSerendipity);
            this.UpdateClientCount(QuestClientCountType.MLHeroSerendipity);
        }
        /// <summary>
        /// Pass-throughs to ItemManager's counts, used by the Update methods below.
        /// </summary>
        private int GetEquipCount() {
            return Singleton<ItemManager>.Instance.GetEquipCount();
        }
        private int GetEquipCountByQuality(QualityType _quality) {
            return Singleton<ItemManager>.Instance.GetEquipCountByQuality(_quality);
        }
        private int GetEquipCountByStarLevel(int _starLevel) {
            return Singleton<ItemManager>.Instance.GetEquipCountByStarLevel(_starLevel);
        }
        private int GetEquipCountByStrengthenLevel(int _strengthenLevel) {
            return Singleton<ItemManager>.Instance.GetEquipCountByStrengthenLevel(_strengthenLevel);
        }
        private int GetEquipAllStrengthenLevel() {
            return Singleton<ItemManager>.Instance.GetEquipAllStrengthenLevel();
        }
        private int GetEquipCountByRefineLevel(int _level) {
            return Singleton<ItemManager>.Instance.GetEquipCountByRefineLevel(_level);
        }
        private int GetUnLockGlyphsSlotCount() {
            return Singleton<ItemManager>.Instance.GetUnLockGlyphsSlotCount();
        }
        private int GetGlyphsCountByQuality(QualityType _quality) {
            return Singleton<ItemManager>.Instance.GetGlyphsCountByQuality(_quality);
        }
        private int GetGlyphsCountByLevel(int _level) {
            return Singleton<ItemManager>.Instance.GetGlyphsCountByLevel(_level);
        }
        /// <summary>
        /// Counter-side team level handler. The model rebuilds its lists through its own
        /// subscription.
        /// </summary>
        private void OnTeamLevelChange(int _level) {
            this.UpdateClientCount(QuestClientCountType.MLTeamLevel);
        }
        private void OnBuildingLevelUp(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLBuildingLevel);
        }
        private void OnBossInvadeBegin() {
        }
        private void OnStagePass(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.AhStageStar);
        }
        private void OnSDKBinding(params object[] _objs) {
            this.UpdateClientCount(QuestClientCountType.MLBinding);
        }
        /// <summary>
        /// Returns 0 for a type with no stored count.
        /// </summary>
        private int GetServerQuestCount(QuestServerCountType _type) {
            int result = 0;
            this.serverQuestCount.TryGetValue(_type, out result);
            return result;
        }
        /// <summary>
        /// Stores the value and broadcasts even when it equals the stored one, so every recompute
        /// reaches BroadcastCountRefresh and its events.
        /// </summary>
        private void RefreshClientQuestProgress(QuestClientCountType _type, int _value) {
            this.clientQuestCount[_type] = _value;
            this.model.BroadcastCountRefresh((QuestContent)_type);
        }
        /// <summary>
        /// Returns 0 for a type with no stored count, so progress starts at 0 before any
        /// computation.
        /// </summary>
        private int GetClientQuestCount(QuestClientCountType _type) {
            int result = 0;
            this.clientQuestCount.TryGetValue(_type, out result);
            return result;
        }
        /// <summary>
        /// Types with no case do nothing here, so their count is never updated.
        /// </summary>
        private void UpdateClientCount(QuestClientCountType _type) {
            QuestClientCountType questClientCountType = _type;
            switch (questClientCountType) {
            case QuestClientCountType.MLHeroLevel:
                this.UpdateMLHeroLevel();
                break;
            case QuestClientCountType.MLTeamLevel:
                this.UpdateMLTeamLevel();
                break;
            case QuestClientCountType.MLBuildingLevel:
                this.UpdateMLBuildingLevel();
                break;
            case QuestClientCountType.MLHeroRune:
                this.UpdateMLHeroRune();
                break;
            case QuestClientCountType.MLHeroSkill:
                this.UpdateMLHeroSkill();
                break;
            case QuestClientCountType.MLHeroStar:
                this.UpdateMLHeroStar();
                break;
            case QuestClientCountType.MLHeroesStar:
                this.UpdateMLHeroesStar();
                break;
            case QuestClientCountType.MLPutOnEquipment:
                this.UpdateMLPutOnEquipment();
                break;
            case QuestClientCountType.MLPutOnAtkPyx:
                this.UpdateMLPutOnAtkPyx();
                break;
            case QuestClientCountType.MLPutOnDefPyx:
                this.UpdateMLPutOnDesPyx();
                break;
            case QuestClientCountType.MLUpStarEquipment:
                this.UpdateMLUpStarEquipment();
                break;
            case QuestClientCountType.MLUnlockGlyphs:
                this.UpdateMLUnLockGlyphs();
                break;
            case QuestClientCountType.MLObtainGlyphs:
                this.UpdateMLObtainGlyphs();
                break;
            case QuestClientCountType.MLObtainQualityGlyphs:
                this.UpdateMLObtainQualityGlyphs();
                break;
            case QuestClientCountType.MLUpgradeGlyphs:
                this.UpdateMLUpgradeGlyphs();
                break;
            case QuestClientCountType.MLHeroSerendipity:
                this.UpdateMLHeroSerendipity();
                break;
            case QuestClientCountType.MLHeroRuneUp:
                this.UpdateMLHeroRuneUp();
                break;
            case QuestClientCountType.MLHeroesRuneUp:
                this.UpdateMLHeroesRuneUp();
                break;
            case QuestClientCountType.MLRefineEquipment:
                this.UpdateMLRefineEquipment();
                break;
            case QuestClientCountType.MLUpEquipment:
                this.UpdateUpEquipment();
                break;
            case QuestClientCountType.MLObtainEquipment:
                this.UpdatgeMLObtainEquipment();
                break;
            case QuestClientCountType.AhStageStar:
                this.UpdateAhStageStar();
                break;
            case QuestClientCountType.AhHeroPart:
                this.UpdateAhHeroPart();
                break;
            case QuestClientCountType.AhHeroNum:
                this.UpdateAhHeroNum();
                break;
            case QuestClientCountType.AhHeroStar:
                this.UpdateAhHeroStar();
                break;
            case QuestClientCountType.AhObtainEquipment:
                this.UpdateAhObtainEquipment();
                break;
            case QuestClientCountType.AhObtainGlyphsCount:
                this.UpdateAhObtainGlyphsCount();
                break;
            case QuestClientCountType.AhALLHeroSerendipity:
                this.UpdateAhALLHeroSerendipity();
                break;
            case QuestClientCountType.MLBinding:
                this.UpdateSdkBinding();
                break;
            }
        }
        /// <summary>
        /// Each Update method first looks up the current quest of its content. An id of 0 or less
        /// means there is no current quest, and the stored count is left as it was. The team level
        /// quest is binary: level 18 against requireId1[0] 20 stores 0, and level 20 stores 1.
        /// </summary>
        private void UpdateMLTeamLevel() {
            int questId = this.model.GetQuestId(QuestContent.MLTeamLevel, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int value = (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refData.requireId1[0]) ? 0 : 1;
            this.RefreshClientQuestProgress(QuestClientCountType.MLTeamLevel, value);
        }
        /// <summary>
        /// Stores how many active heroes reach requireId1[0] as a level, so the requirement of
        /// whichever quest is current decides the count.
        /// </summary>
        private void UpdateMLHeroLevel() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroLevel, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByLevel = this.GetHeroCountByLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroLevel, heroCountByLevel);
        }
        /// <summary>
        /// Stores 1 when every building type in requireId2 is at least level requireId1[0], else 0.
        /// The scan stops at the first building below that level, and an empty list stores 1. Every
        /// listed type must have building data.
        /// </summary>
        private void UpdateMLBuildingLevel() {
            int questId = this.model.GetQuestId(QuestContent.MLBuildingLevel, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            int value = 0;
            RefQuest refData = RefQuest.GetRefData(questId);
            int _level = refData.requireId1[0];
            System.Collections.Generic.List<int> requireId = refData.requireId2;
            IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
            BuildingData buildingData = null;
            bool allAtLevel = true;
            for (int i = 0; i < requireId.Count; i++) {
                buildingData = mainCityData.GetBuildingData((BuildingType)requireId[i]);
                if (buildingData.level.Value < _level) {
                    allAtLevel = false;
                    break;
                }
            }
            if (allAtLevel) {
                value = 1;
            }
            else {
                value = 0;
            }
            this.RefreshClientQuestProgress(QuestClientCountType.MLBuildingLevel, value);
        }
        /// <summary>
        /// Binary: stores 1 when the best single hero's rune count reaches requireId1[0].
        /// </summary>
        private void UpdateMLHeroRune() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroRune, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int singleHeroMaxRuneCount = this.GetSingleHeroMaxRuneCount();
            int value;
            if (singleHeroMaxRuneCount >= refData.requireId1[0]) {
                value = 1;
            }
            else {
                value = 0;
            }
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroRune, value);
        }
        /// <summary>
        /// Counts active heroes at or above rank requireId1[0].
        /// </summary>
        private void UpdateMLHeroRuneUp() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroRuneUp, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByRankLevel = this.GetHeroCountByRankLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroRuneUp, heroCountByRankLevel);
        }
        /// <summary>
        /// Same rank count as MLHeroRuneUp, but stored under its own type with its own quest's
        /// threshold.
        /// </summary>
        private void UpdateMLHeroesRuneUp() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroesRuneUp, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByRankLevel = this.GetHeroCountByRankLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroesRuneUp, heroCountByRankLevel);
        }
        /// <summary>
        /// requireId2 lists the skill slot numbers, and requireId1[0] is the level each slot must
        /// reach.
        /// </summary>
        private void UpdateMLHeroSkill() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroSkill, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroBySkillLevel = this.GetHeroBySkillLevel(refData.requireId2, refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroSkill, heroBySkillLevel);
        }
        /// <summary>
        /// Counts active heroes with at least requireId1[0] stars.
        /// </summary>
        private void UpdateMLHeroStar() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroStar, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByStarLevel = this.GetHeroCountByStarLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroStar, heroCountByStarLevel);
        }
        private void UpdateMLHeroesStar() {
            int questId = this.model.GetQuestId(QuestContent.MLHeroesStar, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByStarLevel = this.GetHeroCountByStarLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLHeroesStar, heroCountByStarLevel);
        }
        /// <summary>
        /// Takes the worn equipment count from ItemManager. The quest's require ids are not read;
        /// only requireNum matters in progress.
        /// </summary>
        private void UpdateMLPutOnEquipment() {
            int questId = this.model.GetQuestId(QuestContent.MLPutOnEquipment, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            int wearedEquipCount = Singleton<ItemManager>.Instance.GetWearedEquipCount();
            this.RefreshClientQuestProgress(QuestClientCountType.MLPutOnEquipment, wearedEquipCount);
        }
        private void UpdateMLPutOnAtkPyx() {
            int questId = this.model.GetQuestId(QuestContent.MLPutOnAtkPyx, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            int wearedAtkPyx = Singleton<ItemManager>.Instance.GetWearedAtkPyx();
            this.RefreshClientQuestProgress(QuestClientCountType.MLPutOnAtkPyx, wearedAtkPyx);
        }
        private void UpdateMLPutOnDesPyx() {
            int questId = this.model.GetQuestId(QuestContent.MLPutOnDefPyx, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            int wearedDefPyx = Singleton<ItemManager>.Instance.GetWearedDefPyx();
            this.RefreshClientQuestProgress(QuestClientCountType.MLPutOnDefPyx, wearedDefPyx);
        }
        /// <summary>
        /// Stores ItemManager's equipment count for star level requireId1[0].
        /// </summary>
        private void UpdateMLUpStarEquipment() {
            int questId = this.model.GetQuestId(QuestContent.MLUpStarEquipment, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int equipCountByStarLevel = this.GetEquipCountByStarLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLUpStarEquipment, equipCountByStarLevel);
        }
        /// <summary>
        /// Stores the unlocked glyph slot count; the quest id serves only the early return check.
        /// </summary>
        private void UpdateMLUnLockGlyphs() {
            int questId = this.model.GetQuestId(QuestContent.MLUnlockGlyphs, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            int unLockGlyphsSlotCount = this.GetUnLockGlyphsSlotCount();
            this.RefreshClientQuestProgress(QuestClientCountType.MLUnlockGlyphs, unLockGlyphsSlotCount);
        }
        /// <summary>
        /// Stores ItemManager's equipment count for refine level requireId1[0].
        /// </summary>
        private void UpdateMLRefineEquipment() {
            int questId = this.model.GetQuestId(QuestContent.MLRefineEquipment, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int equipCountByRefineLevel = this.GetEquipCountByRefineLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLRefineEquipment, equipCountByRefineLevel);
        }
        /// <summary>
        /// Stores ItemManager's equipment count for strengthen level requireId1[0].
        /// </summary>
        private void UpdateUpEquipment() {
            int questId = this.model.GetQuestId(QuestContent.MLUpEquipment, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int equipCountByStrengthenLevel = this.GetEquipCountByStrengthenLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLUpEquipment, equipCountByStrengthenLevel);
        }
        /// <summary>
        /// Reads requireId1[0] as a quality and stores the count of glyphs of that quality.
        /// </summary>
        private void UpdateMLObtainGlyphs() {
            int questId = this.model.GetQuestId(QuestContent.MLObtainGlyphs, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int glyphsCountByQuality = this.GetGlyphsCountByQuality((QualityType)refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLObtainGlyphs, glyphsCountByQuality);
        }
        /// <summary>
        /// Stores ItemManager's equipment count for quality requireId1[0].
        /// </summary>
        private void UpdatgeMLObtainEquipment() {
            int questId = this.model.GetQuestId(QuestContent.MLObtainEquipment, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int equipCountByQuality = this.GetEquipCountByQuality((QualityType)refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLObtainEquipment, equipCountByQuality);
        }
        /// <summary>
        /// Same computation as UpdateMLObtainGlyphs, stored under the quality glyph type with its
        /// own quest's quality.
        /// </summary>
        private void UpdateMLObtainQualityGlyphs() {
            int questId = this.model.GetQuestId(QuestContent.MLObtainQualityGlyphs, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int glyphsCountByQuality = this.GetGlyphsCountByQuality((QualityType)refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLObtainQualityGlyphs, glyphsCountByQuality);
        }
        /// <summary>
        /// Stores ItemManager's glyph count for level requireId1[0].
        /// </summary>
        private void UpdateMLUpgradeGlyphs() {
            int questId = this.model.GetQuestId(QuestContent.MLUpgradeGlyphs, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int glyphsCountByLevel = this.GetGlyphsCountByLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.MLUpgradeGlyphs, glyphsCountByLevel);
        }
        private void UpdateMLHeroSerendipity() {
        }
        /// <summary>
        /// Takes the achievement stage stars from ChapterModel's total challenge stars, read
        /// through PersistentMgr.
        /// </summary>
        private void UpdateAhStageStar() {
            int questId = this.model.GetQuestId(QuestContent.AhStageStar, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            ChapterModel chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            int allChallengeStarCount = chapterModel.GetAllChallengeStarCount();
            this.RefreshClientQuestProgress(QuestClientCountType.AhStageStar, allChallengeStarCount);
        }
        /// <summary>
        /// Stores 1 when every hero id in requireId1 is activated, else 0; an empty list stores 1.
        /// </summary>
        private void UpdateAhHeroPart() {
            int questId = this.model.GetQuestId(QuestContent.AhHeroPart, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            System.Collections.Generic.List<int> requireId = refData.requireId1;
            bool allActive = true;
            for (int i = 0; i < requireId.Count; i++) {
                if (!HeroModule.BizHero.IsHeroActived(requireId[i])) {
                    allActive = false;
                    break;
                }
            }
            int value = 0;
            if (allActive) {
                value = 1;
            }
            else {
                value = 0;
            }
            this.RefreshClientQuestProgress(QuestClientCountType.AhHeroPart, value);
        }
        /// <summary>
        /// Stores the number of activated heroes; the quest data adds no filter.
        /// </summary>
        private void UpdateAhHeroNum() {
            int questId = this.model.GetQuestId(QuestContent.AhHeroNum, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            this.RefreshClientQuestProgress(QuestClientCountType.AhHeroNum, this.GetHeroCount());
        }
        /// <summary>
        /// Achievement star count, using the threshold of the current achievement quest.
        /// </summary>
        private void UpdateAhHeroStar() {
            int questId = this.model.GetQuestId(QuestContent.AhHeroStar, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int heroCountByStarLevel = this.GetHeroCountByStarLevel(refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.AhHeroStar, heroCountByStarLevel);
        }
        /// <summary>
        /// Stores ItemManager's equipment count for quality requireId1[0], for the achievement
        /// chain.
        /// </summary>
        private void UpdateAhObtainEquipment() {
            int questId = this.model.GetQuestId(QuestContent.AhObtainEquipment, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int equipCountByQuality = this.GetEquipCountByQuality((QualityType)refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.AhObtainEquipment, equipCountByQuality);
        }
        /// <summary>
        /// Stores the achievement glyph count for quality requireId1[0].
        /// </summary>
        private void UpdateAhObtainGlyphsCount() {
            int questId = this.model.GetQuestId(QuestContent.AhObtainGlyphsCount, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int glyphsCountByQuality = this.GetGlyphsCountByQuality((QualityType)refData.requireId1[0]);
            this.RefreshClientQuestProgress(QuestClientCountType.AhObtainGlyphsCount, glyphsCountByQuality);
        }
        /// <summary>
        /// Stores the total affinity over all listed heroes.
        /// </summary>
        private void UpdateAhALLHeroSerendipity() {
            int questId = this.model.GetQuestId(QuestContent.AhALLHeroSerendipity, QuestType.achievement);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int allHeroSerendipity = this.GetAllHeroSerendipity();
            this.RefreshClientQuestProgress(QuestClientCountType.AhALLHeroSerendipity, allHeroSerendipity);
        }
        /// <summary>
        /// Stores 1 when ThirdPlatformManager reports the account as bound, else 0. The quest is
        /// looked up as a main-line content.
        /// </summary>
        private void UpdateSdkBinding() {
            int questId = this.model.GetQuestId(QuestContent.MLBinding, QuestType.mainLine);
            if (questId <= 0) {
                return;
            }
            RefQuest refData = RefQuest.GetRefData(questId);
            int value = !Singleton<ThirdPlatformManager>.Instance.GetAccountBindState() ? 0 : 1;
            this.RefreshClientQuestProgress(QuestClientCountType.MLBinding, value);
        }
    }
}
