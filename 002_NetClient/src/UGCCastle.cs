/*
 * Sets up a map castle from an opponent record. It marks the castle as the player's own or an
 * enemy's by comparing the record's name with the team name, and takes an info bubble from a pool
 * for that camp. It then decides whether the castle is locked from team level, guide progress and
 * the last character of the bubble name. The lock from initialisation is kept and restored on each
 * re-enable, while disabling hides the bubble and clears the lock. Bubble clicks open a defence or
 * attack deployment window or show a tip, and double-click messages are handled only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCastle : MonoBehaviour
{
    private UGCSceneOpponentInfo mUGCOpponentInfo;
    private GameObject mGoEffect;
    private UGCBiz mUGCBiz;
    private float mOriginalPosY;

    private UGCCasteInfoBubble bubble;
    private Transform mountPoint;
    private UGCCampAttr campAttr;
    private bool castleLock = false;
    /// <summary>
    /// Lock computed at the end of InitCastle; OnEnable copies it back because OnDisable resets
    /// castleLock to false.
    /// </summary>
    private bool mInitLock = false;
    private int index = -1;

    private void Awake()
    {
        // Anchor handed to the bubble in InitCastle; it is null if no child has this name.
        mountPoint = transform.Find("MountPoint");
    }

    private void OnEnable()
    {
        if (bubble != null)
        {
            if (!bubble.gameObject.activeInHierarchy)
                bubble.gameObject.SetActive(true);
        }
        // Before InitCastle has run, mInitLock is false, so the castle starts unlocked.
        castleLock = mInitLock;
        // Paired with the unregister in OnDisable, so a disabled castle does not react to
        // double-clicks.
        MsgSender.RegisterMsg(SendType.DoubleClick, OnDoubleClick);
    }

    private void OnDisable()
    {
        if (bubble != null)
        {
            if (bubble.gameObject.activeInHierarchy)
                bubble.gameObject.SetActive(false);
        }
        castleLock = false;
        MsgSender.UnregisterMsg(SendType.DoubleClick, OnDoubleClick);
    }

    void OnDestroy()
    {
        if (bubble != null)
        {
            // Returns the bubble under the camp it was last classified as.
            UGCCasteInfoBubbleMgr.Reycle(bubble, campAttr);
        }
    }

    /// <summary>
    /// Must run before any click, since OnClick reads the opponent record and camp. A second call
    /// reuses the existing bubble even if the camp changes.
    /// </summary>
    public void InitCastle(UGCSceneOpponentInfo info, UGCBiz biz, string _bubbleName = null)
    {
        mUGCOpponentInfo = info;
        mUGCBiz = biz;
        UGCMapModel mapmodel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

        castleLock = false;
        if (mUGCOpponentInfo.mName.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
        {
            campAttr = UGCCampAttr.owner;
        }
        else
        {
            campAttr = UGCCampAttr.enemy;
        }
        if (bubble == null)
        {
            bubble = UGCCasteInfoBubbleMgr.RequireUGCCastleInfoBubble(campAttr);
        }
        if (mUGCOpponentInfo.mName.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
        {
            if (mGoEffect == null)
            {
                // Created only once, so repeated InitCastle calls do not stack effects.
                mGoEffect = Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_Tile_Self_1", 1f, true, false);
                mOriginalPosY = mGoEffect.transform.position.y;
            }

            // For example, at team level 10 with the guide unfinished the own castle is locked,
            // and at level 11 it is not.
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 11 && !mapmodel.IsGuideFinished)
            {
                castleLock = true;
            }

            if (!string.IsNullOrEmpty(_bubbleName))
            {
                bubble.gameObject.name = _bubbleName;
            }
        }
        else
        {
            // An enemy castle with no bubble name stays unlocked.
            if (!string.IsNullOrEmpty(_bubbleName))
            {
                bubble.gameObject.name = _bubbleName;
                index = -1;
                // If the last character is not a digit, TryParse leaves index at 0 and the
                // guide-step check below applies. A name ending in "2" gives index 2, so the
                // castle is locked.
                int.TryParse(_bubbleName.Substring(_bubbleName.Length - 1), out index);
                //超过2个城堡加锁
                if (index > 1)
                {
                    castleLock = true;
                }
                else
                {
                    // Step 0 needs level 9, step 1 needs level 10 and step 2 needs level 11; any
                    // other step leaves the castle unlocked. For example, step 1 at level 9 locks
                    // it.
                    switch (mapmodel.CurrentGuideStep)
                    {
                        case 0:
                            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 9)
                            {
                                castleLock = true;
                            }
                            break;
                        case 1:
                            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 10)
                            {
                                castleLock = true;
                            }
                            break;
                        case 2:
                            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < 11)
                            {
                                castleLock = true;
                            }
                            break;
                    }
                }
            }
        }
        mInitLock = castleLock;
        bubble.Init(info.mTeamLevel, info.mName, mountPoint, Vector3.zero, castleLock);
        bubble.SetClickCallBack(OnClick);
    }

    void OnClick()
    {
        UGCMapModel mapmodel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        if (campAttr == UGCCampAttr.owner)
        {
            if (mapmodel.IsGuideFinished)
            {
                IMainCityData cityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
                BuildingData buildingdata = cityData.GetBuildingData(BuildingType.FloatIsland);

                // The opponent record's map level is overwritten with the FloatIsland building
                // level before the window gets it.
                mUGCOpponentInfo.mMapLevel = buildingdata.Level.Value;
                UGCBattlePrepareBiz mUGCBattlePrepareBiz = new UGCBattlePrepareBiz(campAttr, true, mUGCBiz, mUGCOpponentInfo);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCDefenseDeployWin", mUGCBattlePrepareBiz);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("UGClevelprompt3"), 200f, 1f);
            }
        }
        else
        {
            // The lock blocks clicks only while the guide is unfinished; after that, even a castle
            // locked at init proceeds. The return also skips the click sound.
            if (!mapmodel.IsGuideFinished && castleLock)
            {
                switch (mapmodel.CurrentGuideStep)
                {
                    case 1:
                        if (mUGCOpponentInfo.mName.Equals(GameMessage.GetLang("UGCRobotName_02")))
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("UGClevelprompt1"), 200f, 1f);
                        }
                        else if (mUGCOpponentInfo.mName.Equals(GameMessage.GetLang("UGCRobotName_03")))
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("UGClevelprompt2"), 200f, 1f);
                        }
                        break;
                    case 2:
                        GameMessage.TipsMessage(GameMessage.GetLang("UGClevelprompt2"), 200f, 1f);
                        break;
                }
                return;
            }
            else
            {
                // The attack window opens only in the callback, after the opponent detail request
                // completes.
                mapmodel.RequestUGCOpponentDetail(mUGCOpponentInfo.mPosId, () =>
                {
                    UGCBattlePrepareBiz mUGCBattlePrepareBiz = new UGCBattlePrepareBiz(campAttr, true, mUGCBiz, mUGCOpponentInfo);
                    Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", mUGCBattlePrepareBiz);
                });
            }
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_enterIsland");
    }

    void OnDoubleClick(params object[] objs)
    {
        // Every enabled castle receives the message, but only the player's own castle acts on it.
        if (mUGCOpponentInfo.mName == Singleton<CharacterMgr>.Instance.TeamName.Value)
        {
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.LookAtCastle(this.transform.position);
        }
    }
}
