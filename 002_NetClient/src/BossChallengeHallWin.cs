/*
 * Runs a lobby window for boss challenge rooms. On subscribe it takes its business object from
 * windowBiz, resets the controls and asks for the room list. Button and toggle handlers then
 * change the boss or level range held on that shared biz object and query the rooms again. Query
 * results come back through callbacks that fill a scroll list from biz.roomCount and
 * GetRoomByIndex. A manual refresh cooldown is tracked in LateUpdate against Time.time. Listeners
 * are added in OnAfterOpen and removed in OnPreClose, and two nested helpers wrap the level range
 * toggles and the boss drop-down menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class BossChallengeHallWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Fixed at five toggles, matching the five SelectLevelPhase handlers, so entries of biz.ranges
    /// past index 4 are never shown.
    /// </summary>
    private LevelPhaseToggle[] toggles = new LevelPhaseToggle[5];

    private Button btnClose;
    private BossChallengeBuyTimesBehavior buyTimesBehavior;
    private Button btnBossMenu;
    private Text txtCurrentBoss;
    private Image bossMenuArrows;
    private BossMenu bossMenu = new BossMenu();
    /// <summary>
    /// Every place that changes menuOpen also sets the arrow rotation: 180 degrees when the menu is
    /// closed, 0 when it is open.
    /// </summary>
    private bool menuOpen = false;
    private Image imgRefresh;
    private Text txtRefreshCoolDown;
    private Button btnRefresh;
    private Button btnCreateRoom;
    private Button btnFastJoin;
    private BossChallengeRoomBreifBehavior[] roomBehaviors;
    private SimpleInfiniteScrollRect scrollRect;
    private GameObject goNull;
    /// <summary>
    /// Length in seconds of the cooldown that follows a manual refresh.
    /// </summary>
    private readonly int refreshInterval = 5;
    /// <summary>
    /// Time.time at which refresh may be pressed again; LateUpdate compares the current time
    /// against it.
    /// </summary>
    private float refreshableTime;
    /// <summary>
    /// Counts down to the next cooldown label update. SetRefreshButtonState sets it to 0, so the
    /// first LateUpdate pushes it below zero and the label is written at once.
    /// </summary>
    private float timer = 1f;
    /// <summary>
    /// False while the cooldown runs; RefreshRooms ignores clicks until it is true again.
    /// </summary>
    private bool refreshable = true;

    private BossChallengeHallBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = this.GetChildControl<Button>("Go_Content/Go_Back");

        buyTimesBehavior = this.GetChildControl<BossChallengeBuyTimesBehavior>("Go_Content/Go_Resources/Go_BossInvade");

        for (int i = 0; i < toggles.Length; i++)
        {
            LevelPhaseToggle tg = toggles[i] = new LevelPhaseToggle();
            // StringBuild appends the loop index, so the toggles bind to objects ending Go_Level0
            // through Go_Level4.
            tg.BindController(transform.Find(StringUtil.StringBuild("Go_Content/Go_TeamList/Go_BossInfo/Go_Level/Go_Level", i)).gameObject);
        }

        btnBossMenu = this.GetChildControl<Button>("Go_Content/Go_TeamList/Go_BossInfo/Go_BossList/Btn_Change");
        txtCurrentBoss = this.GetChildControl<Text>("Go_Content/Go_TeamList/Go_BossInfo/Go_BossList/Btn_Change/Text");
        bossMenuArrows = this.GetChildControl<Image>("Go_Content/Go_TeamList/Go_BossInfo/Go_BossList/Img_Btn");
        bossMenu.BindController(transform.Find("Go_Content/Go_TeamList/Go_BossInfo/Go_BossList/Go_BossList").gameObject);

        imgRefresh = this.GetChildControl<Image>("Go_Content/Go_TeamList/Go_Operate/Btn_Refresh/Img_Btn");
        txtRefreshCoolDown = this.GetChildControl<Text>("Go_Content/Go_TeamList/Go_Operate/Btn_Refresh/Go_Layout/Txt_CoolDown");
        btnRefresh = this.GetChildControl<Button>("Go_Content/Go_TeamList/Go_Operate/Btn_Refresh");
        btnCreateRoom = this.GetChildControl<Button>("Go_Content/Go_TeamList/Go_Operate/Btn_CreateTeam");
        btnFastJoin = this.GetChildControl<Button>("Go_Content/Go_TeamList/Go_Operate/Btn_QuickJoin");
        scrollRect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_Content/Go_TeamList/Go_List/Go_Mask");
        // The true argument includes inactive children, so every room row under the scroll content
        // is collected once here; ShowRooms and HideRoomBehaviors switch these rows directly.
        roomBehaviors = scrollRect.content.GetComponentsInChildren<BossChallengeRoomBreifBehavior>(true);

        goNull = transform.Find("Go_Content/Go_TeamList/Go_List/Go_Null").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // biz must be assigned before InitWindowInfo, which reads bossId and ranges from it.
        biz = this.windowBiz as BossChallengeHallBiz;
        InitWindowInfo();
        // This first query does not start the cooldown, so refresh can be pressed right after the
        // window opens.
        biz.RequestQueryRooms(RefreshRoomsCallBack);
    }

    protected override void OnAfterOpen()
    {
        // Listeners are added on each open; OnPreClose removes them all, so reopening does not
        // stack duplicate handlers.
        btnClose.onClick.AddListener(BackToLast);
        btnBossMenu.onClick.AddListener(SwitchMenu);
        btnRefresh.onClick.AddListener(RefreshRooms);
        btnCreateRoom.onClick.AddListener(CreateRoom);
        btnFastJoin.onClick.AddListener(FastJoinRoom);

        toggles[0].AddListener(SelectLevelPhase01);
        toggles[1].AddListener(SelectLevelPhase02);
        toggles[2].AddListener(SelectLevelPhase03);
        toggles[3].AddListener(SelectLevelPhase04);
        toggles[4].AddListener(SelectLevelPhase05);

        bossMenu.bossSelectEvent += OnBossSelected;

        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnBossMenu.onClick.RemoveAllListeners();
        btnRefresh.onClick.RemoveAllListeners();
        btnCreateRoom.onClick.RemoveAllListeners();
        btnFastJoin.onClick.RemoveAllListeners();

        toggles[0].RemoveListener();
        toggles[1].RemoveListener();
        toggles[2].RemoveListener();
        toggles[3].RemoveListener();
        toggles[4].RemoveListener();

        bossMenu.bossSelectEvent -= OnBossSelected;

        // A menu left dropped down is folded and its arrow reset, so the next open starts closed.
        if (menuOpen)
        {
            bossMenu.Close();
            menuOpen = false;
            bossMenuArrows.transform.localEulerAngles = new Vector3(0f, 0f, !menuOpen ? 180f : 0f);
        }

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void LateUpdate()
    {
        // While the cooldown runs, the label is rewritten about once a second. When Time.time
        // reaches refreshableTime and refreshable is still false, the button is enabled once;
        // after that neither branch does anything.
        if (refreshableTime > Time.time)
        {
            timer -= Time.deltaTime;

            if (timer < 0f)
            {
                timer = 1f;
                // Example: refreshableTime 10.0 and Time.time 7.3 leave 2.7, which rounds up to 3,
                // so the label reads "(3)".
                int sec = Mathf.CeilToInt(refreshableTime - Time.time);
                txtRefreshCoolDown.text = StringUtil.StringBuild("(", sec, ")");
            }
        }
        else if (!refreshable)
        {
            SetRefreshButtonState(true);
        }
    }

    private void BackToLast()
    {
        // This window closes first, then the selection window opens with a fresh
        // BossChallengeSelectBiz.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

        BossChallengeSelectBiz biz = new BossChallengeSelectBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeSelectWin", biz, null);
    }

    private void RefreshRooms()
    {
        if (!refreshable) return;

        // Example: a press at Time.time 20 sets refreshableTime to 25, and LateUpdate enables the
        // button again at 25.
        refreshableTime = Time.time + refreshInterval;
        SetRefreshButtonState(false);
        biz.RequestQueryRooms(RefreshRoomsCallBack);
    }

    private void CreateRoom()
    {
        int error;
        // TestCreateRoom decides before any request is sent. On failure its error code goes to
        // ProcessCreateRoomError, which reacts only to code 1.
        if (biz.TestCreateRoom(out error))
        {
            biz.RequestCreateRoom(CreateRoomCallBack);
        }
        else
        {
            ProcessCreateRoomError(error);
        }
    }

    private void FastJoinRoom()
    {
        biz.RequestFastJoinRoom(FastJoinRoomCallBack);
    }

    private void SwitchMenu()
    {
        if (menuOpen)
        {
            bossMenu.Close();
            menuOpen = false;
            bossMenuArrows.transform.localEulerAngles = new Vector3(0f, 0f, !menuOpen ? 180f : 0f);
        }
        else
        {
            // The boss list is read from biz each time the menu opens.
            List<int> bossIds = biz.GetAllBoss();
            bossMenu.Open(bossIds, biz);
            menuOpen = true;
            bossMenuArrows.transform.localEulerAngles = new Vector3(0f, 0f, !menuOpen ? 180f : 0f);
        }
    }

    private void RefreshRoomsCallBack(bool _ok)
    {
        // On failure nothing is redrawn, so the previous list or the empty placeholder stays.
        if (_ok)
        {
            ShowRooms();
        }
    }

    private void CreateRoomCallBack(bool _ok)
    {
        if (_ok)
        {
            BossChallengeRoomBiz biz = new BossChallengeRoomBiz();
            // Once the room window opens, its callback closes every other window, this hall
            // included.
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", biz, (UIBaseWindow _win) => {
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
            });
        }
    }

    private void FastJoinRoomCallBack(bool _ok)
    {
        if (_ok)
        {
            BossChallengeRoomBiz biz = new BossChallengeRoomBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("BossChallengeRoomWin", biz, (UIBaseWindow _win) => { 
                Singleton<UIWindowController>.Instance.CloseAllOtherWindow("BossChallengeRoomWin");
            });
        }
        else
        {
            // On failure a localized tip is shown. ShowRooms then runs in both cases and redraws
            // from whatever room data biz holds.
            GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2NoTeam"), 200f, 1f);
        }

        ShowRooms();
    }

    private void InitWindowInfo()
    {
        // Enables refresh and sets refreshableTime to now, which clears any cooldown left from an
        // earlier open.
        SetRefreshButtonState(true);
        RefreshToggleState();

        // The empty placeholder shows until the first query callback fills the list.
        goNull.SetActive(true);
        scrollRect.gameObject.SetActive(false);

        bossMenu.Close();
        menuOpen = false;
        bossMenuArrows.transform.localEulerAngles = new Vector3(0f, 0f, !menuOpen ? 180f : 0f);

        // The boss name comes from the reference row for biz.bossId with second argument 1,
        // through that row's actor Name localization key.
        RefbossRaid refData = RefbossRaid.GetRefData(biz.bossId, 1);
        RefActor actorRefData = RefActor.GetRefData(refData.actorId);
        txtCurrentBoss.text = GameMessage.GetLang(actorRefData.Name);

        // Toggles past ranges.Count are hidden. With 3 ranges, toggles 0 to 2 show their range and
        // lock state, and toggles 3 and 4 are hidden.
        List<int> ranges = biz.ranges;
        for (int i = 0; i < toggles.Length; i++)
        {
            LevelPhaseToggle toggle = toggles[i];

            if (i < ranges.Count)
            {
                toggle.SetActive(true);
                bool isLock = biz.IsRangleLock(ranges[i]);
                toggle.DisplayLevelPhase(ranges[i], isLock);
            }
            else
            {
                toggle.SetActive(false);
            }
        }
    }

    private void ShowRooms()
    {
        int count = biz.roomCount;

        // A count of zero shows the placeholder and hides the scroll list.
        if (count > 0)
        {
            goNull.SetActive(false);
            scrollRect.gameObject.SetActive(true);
            // ShowRoom is passed as both callbacks; it draws the room at a given index onto a
            // given row.
            scrollRect.Init(count, ShowRoom, ShowRoom);

            // The collected rows are also filled directly. With 8 rows and 3 rooms, rows 0 to 2
            // get rooms 0 to 2, and rows 3 to 7 are disposed and hidden.
            for (int i = 0; i < roomBehaviors.Length; i++)
            {
                BossChallengeRoomBreifBehavior behavior = roomBehaviors[i];

                if (i < count)
                {
                    behavior.gameObject.SetActive(true);
                    behavior.DisplayRoom(biz.GetRoomByIndex(i), biz);
                }
                else
                {
                    behavior.Dispose();
                    behavior.gameObject.SetActive(false);
                }
            }
        } 
        else
        {
            goNull.SetActive(true);
            scrollRect.gameObject.SetActive(false);
        }
    }

    private void ShowRoom(int _index, RectTransform _rect)
    {
        BossChallengeRoom room = biz.GetRoomByIndex(_index);
        // An index with no room leaves the row untouched.
        if (room != null)
        {
            BossChallengeRoomBreifBehavior behavior = _rect.GetComponent<BossChallengeRoomBreifBehavior>();
            // The reused row is disposed before it is drawn with the room at this index.
            behavior.Dispose();
            behavior.DisplayRoom(room, biz);
        }
    }

    /// <summary>
    /// Raised through bossMenu.bossSelectEvent after BossMenu has already set biz.bossId and set
    /// levelRange to 1, so RefreshToggleState here marks the toggle whose range equals 1.
    /// </summary>
    private void OnBossSelected(int _bossId)
    {
        RefreshToggleState();

        // Toggles are redrawn from biz.ranges as it reads at this point, with the same show, hide
        // and lock rules as InitWindowInfo.
        List<int> ranges = biz.ranges;
        for (int i = 0; i < toggles.Length; i++)
        {
            LevelPhaseToggle toggle = toggles[i];

            if (i < ranges.Count)
            {
                toggle.SetActive(true);
                bool isLock = biz.IsRangleLock(ranges[i]);
                toggle.DisplayLevelPhase(ranges[i], isLock);
            }
            else
            {
                toggle.SetActive(false);
            }
        }

        biz.bossId = _bossId;

        bossMenu.Close();
        menuOpen = false;
        bossMenuArrows.transform.localEulerAngles = new Vector3(0f, 0f, !menuOpen ? 180f : 0f);

        // The boss label is re-read from reference data for the newly set bossId.
        RefbossRaid refData = RefbossRaid.GetRefData(biz.bossId, 1);
        RefActor actorRefData = RefActor.GetRefData(refData.actorId);
        txtCurrentBoss.text = GameMessage.GetLang(actorRefData.Name);

        // The old boss's rows are hidden and the scroll list disposed before the new query, so
        // stale rooms are not shown while it is pending.
        HideRoomBehaviors();
        biz.RequestQueryRooms(RefreshRoomsCallBack);
    }

    /// <summary>
    /// A click is ignored when this range index does not exist or is already selected. A locked
    /// range only shows a tip. Otherwise the range is selected, the checkmarks are updated, the
    /// list is cleared and the rooms are queried again.
    /// </summary>
    private void SelectLevelPhase01()
    {
        if (biz.ranges.Count > 0 && biz.levelRange != biz.ranges[0])
        {
            bool isLock = biz.IsRangleLock(biz.ranges[0]);

            if (isLock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2UnlockInfo"), 200f, 1f);
            }
            else
            {
                biz.levelRange = biz.ranges[0];
                RefreshToggleState();
                HideRoomBehaviors();
                biz.RequestQueryRooms(RefreshRoomsCallBack);
            }
        }
    }

    /// <summary>
    /// Same flow as SelectLevelPhase01, for range index 1.
    /// </summary>
    private void SelectLevelPhase02()
    {
        if (biz.ranges.Count > 1 && biz.levelRange != biz.ranges[1])
        {
            bool isLock = biz.IsRangleLock(biz.ranges[1]);

            if (isLock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2UnlockInfo"), 200f, 1f);
            }
            else
            {
                biz.levelRange = biz.ranges[1];
                RefreshToggleState();
                HideRoomBehaviors();
                biz.RequestQueryRooms(RefreshRoomsCallBack);
            }
        }
    }

    /// <summary>
    /// Same flow as SelectLevelPhase01, for range index 2.
    /// </summary>
    private void SelectLevelPhase03()
    {
        if (biz.ranges.Count > 2 && biz.levelRange != biz.ranges[2])
        {
            bool isLock = biz.IsRangleLock(biz.ranges[2]);

            if (isLock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2UnlockInfo"), 200f, 1f);
            }
            else
            {
                biz.levelRange = biz.ranges[2];
                RefreshToggleState();
                HideRoomBehaviors();
                biz.RequestQueryRooms(RefreshRoomsCallBack);
            }
        }
    }

    /// <summary>
    /// Same flow as SelectLevelPhase01, for range index 3.
    /// </summary>
    private void SelectLevelPhase04()
    {
        if (biz.ranges.Count > 3 && biz.levelRange != biz.ranges[3])
        {
            bool isLock = biz.IsRangleLock(biz.ranges[3]);

            if (isLock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2UnlockInfo"), 200f, 1f);
            }
            else
            {
                biz.levelRange = biz.ranges[3];
                RefreshToggleState();
                HideRoomBehaviors();
                biz.RequestQueryRooms(RefreshRoomsCallBack);
            }
        }
    }

    /// <summary>
    /// Same flow as SelectLevelPhase01, for range index 4.
    /// </summary>
    private void SelectLevelPhase05()
    {
        if (biz.ranges.Count > 4 && biz.levelRange != biz.ranges[4])
        {
            bool isLock = biz.IsRangleLock(biz.ranges[4]);

            if (isLock)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BossRaid2UnlockInfo"), 200f, 1f);
            }
            else
            {
                biz.levelRange = biz.ranges[4];
                RefreshToggleState();
                HideRoomBehaviors();
                biz.RequestQueryRooms(RefreshRoomsCallBack);
            }
        }
    }

    private void HideRoomBehaviors()
    {
        // The scroll object itself stays active; ShowRooms calls Init on it again when new results
        // arrive.
        scrollRect.Dispose();

        for (int i = 0; i < roomBehaviors.Length; i++)
        {
            BossChallengeRoomBreifBehavior behavior = roomBehaviors[i];
            behavior.gameObject.SetActive(false);
        }
    }

    private void RefreshToggleState()
    {
        int range = biz.levelRange;

        for (int i = 0; i < toggles.Length; i++)
        {
            LevelPhaseToggle tog = toggles[i];

            // A toggle is marked only if its index exists in biz.ranges and matches
            // biz.levelRange. If levelRange matches no entry, every checkmark is hidden.
            bool selected = biz.ranges.Count > i && range == biz.ranges[i];
            tog.SetSelected(selected);
        }
    }

    private void SetRefreshButtonState(bool _able)
    {
        refreshable = _able;

        // The sprite name follows the state, and the countdown label is visible only while refresh
        // is disabled.
        RefIcon.SetSprite(imgRefresh, refreshable ? "Btn_02_blue_H" : "Btn_02_Gray_H");
        txtRefreshCoolDown.gameObject.SetActive(!refreshable);

        timer = 0f;
        // Enabling sets refreshableTime to now, so LateUpdate's cooldown branch stays off.
        if (refreshable) refreshableTime = Time.time;
    }

    private void ProcessCreateRoomError(int _error)
    {
        switch (_error)
        {
            // Error 1 opens a confirm box: Cancel does nothing and Confirm starts buying challenge
            // times through buyTimesBehavior. Other codes are ignored.
            case 1:
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossRaid2NoTimes"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), 
                () =>
                {
                }, 
                () =>
                {
                    buyTimesBehavior.DoBuyChallengeTimes();
                }, string.Empty, false);
                break;
            default:
                break;
        }
    }

    public bool OnEscapeClick()
    {
        // Escape is handled only when the window is fully open. Returning true reports the key as
        // consumed.
        if (windowState == WindowState.Opened)
        {
            BackToLast();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps one level range control: its checkmark, button, description text and lock overlay.
    /// </summary>
    class LevelPhaseToggle
    {
        private GameObject parent;

        private Image imgSelected;
        private Button button;
        private Text txtDescription;
        private GameObject goLock;

        /// <summary>
        /// Holds the last range id passed to DisplayLevelPhase.
        /// </summary>
        public int rangeId { get; private set; }

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;

            this.imgSelected = parent.GetChildControl<Image>("Img_CheckMark");
            this.button = parent.GetComponent<Button>();
            this.txtDescription = parent.GetChildControl<Text>("Txt_Num");
            this.goLock = parent.transform.Find("Go_Lock").gameObject;
        }

        public void DisplayLevelPhase(int _id, bool _lock)
        {
            this.rangeId = _id;
            RefBossRaidLevelRanges refData = RefBossRaidLevelRanges.GetRefdata(_id);
            // The description localization key is formatted with the range's minimum and maximum
            // level.
            this.txtDescription.text = GameMessage.GetLang(refData.description, refData.minLevel, refData.maxLevel);
            this.goLock.SetActive(_lock);
        }

        public void SetActive(bool _active)
        {
            this.parent.SetActive(_active);
        }

        public void SetSelected(bool _selected)
        {
            this.imgSelected.gameObject.SetActive(_selected);
        }

        public void AddListener(UnityEngine.Events.UnityAction _action)
        {
            // Earlier listeners are cleared first, so the button carries exactly one action.
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(_action);
        }

        public void RemoveListener()
        {
            this.button.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Boss drop-down list. Items are created from a prefab and kept for reuse, so the list grows
    /// but is never destroyed.
    /// </summary>
    class BossMenu
    {
        /// <summary>
        /// Raised after a selection has written bossId and levelRange into biz.
        /// </summary>
        public event Action<int> bossSelectEvent;

        private GameObject parent;
        private Transform container;
        private List<BossChallengeBossMenuItem> items = new List<BossChallengeBossMenuItem>();

        private BossChallengeHallBiz biz;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.container = parent.transform;
        }

        public void Open(List<int> _bossIds, BossChallengeHallBiz _biz)
        {
            // A null list makes Open do nothing: the container stays hidden and biz is not stored.
            if (_bossIds != null)
            {
                biz = _biz;
                container.gameObject.SetActive(true);
                int count = _bossIds.Count;
                LoadBossMenuItems(container, count);

                for (int i = 0; i < items.Count; i++)
                {
                    BossChallengeBossMenuItem item = items[i];

                    if (i < count)
                    {
                        item.gameObject.SetActive(true);
                        item.bossId = _bossIds[i];
                        // Listeners are removed before being added, so repeated opens do not stack
                        // callbacks on one item.
                        item.RemoveAllListeners();
                        item.AddListener(BossSelectCallBack);
                    }
                    else
                    {
                        item.RemoveAllListeners();
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void Close()
        {
            // Close only drops the listeners and hides the container; the items stay for the next
            // Open.
            for (int i = 0; i < items.Count; i++)
            {
                BossChallengeBossMenuItem item = items[i];
                item.RemoveAllListeners();
            }

            container.gameObject.SetActive(false);
        }

        private void LoadBossMenuItems(Transform _container, int _count)
        {
            // Example: with 2 items and 5 bosses, 3 are instantiated. With 5 items and 3 bosses,
            // none are created, and Open hides the extra two.
            int current = items.Count;

            if (_count > current)
            {
                int instantiateCount = _count - current;
                GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BossChallengeBossMenuItem", false, true);
                for (int i = 0; i < instantiateCount; i++)
                {
                    GameObject go = GameObject.Instantiate(prefab);
                    BossChallengeBossMenuItem item = go.GetComponent<BossChallengeBossMenuItem>();
                    // SetParentEx places each item under the container with zero position,
                    // identity rotation and unit scale.
                    item.transform.SetParentEx(_container, Vector3.zero, Quaternion.identity, Vector3.one);
                    items.Add(item);
                }
            }
        }

        private void BossSelectCallBack(int _bossId)
        {
            biz.bossId = _bossId;
            // Picking a boss resets the level range to 1 before the window is told.
            biz.levelRange = 1;

            if (bossSelectEvent != null)
            {
                bossSelectEvent(_bossId);
            }
        }
    }
}
