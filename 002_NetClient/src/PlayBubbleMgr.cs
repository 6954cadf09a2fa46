/*
 * Supplies speech bubbles shown above actors and picks their text. RequireActorBubble loads the
 * bubble prefab once, takes an instance from a pool, attaches ScenePlayBubble and parents it under
 * the 3D widget root; Recycle returns instances to that pool. GetBubbleContent draws text for an
 * actor and event type from actor bubble config by chance. On the EnterStage message the count is
 * reset and, in LevelChallenge dungeons, each hero is offered a battle-start bubble. This class
 * only resets CurBubbleNum; IsMaxNum compares whatever callers set against the configured maximum.
 */
using UnityEngine;
using System;

/// <summary>
/// 角色泡泡管理器
/// </summary>
public class PlayBubbleMgr : MonoBehaviour
{
    private GameObjectPoolEx playBubblePool = new GameObjectPoolEx(10);

    private GameObject playBubble;

    private int PlayBubbleMaxNum;

    private float duration;

    private float bubbleBattleStartTime;

    public int CurBubbleNum { get; set; }
    public float Duration { get { return duration; } }
    public float BubbleBattleStartTime { get { return bubbleBattleStartTime; } }

    void Awake()
    {
        // Config values are read once here, so later table changes are not picked up by this
        // instance.
        PlayBubbleMaxNum = RefGeneral.GetIntValue("PlayBubbleMaxNum");
        duration = RefGeneral.GetFloatValue("PlayBubbleTime");
        bubbleBattleStartTime = RefGeneral.GetFloatValue("BubbleBattleStartTime");
        // Registered here and removed in OnDestroy, so a destroyed manager no longer gets stage
        // messages.
        MsgSender.RegisterMsg(SendType.EnterStage, OnEnterStage);
        CurBubbleNum = 0;
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.EnterStage, OnEnterStage);
        playBubblePool.Clear();
        playBubble = null;
    }

    /// <summary>
    /// 检查气泡数量是否达到最大数量
    /// </summary>
    /// <returns></returns>
    public bool IsMaxNum()
    {
        return CurBubbleNum >= PlayBubbleMaxNum;
    }

    /// <summary>
    /// 在角色身上显示气泡
    /// </summary>
    public ScenePlayBubble RequireActorBubble(Actor _actor, string _content = "")
    {
        ScenePlayBubble bubbleCtrl = null;

        // The prefab is loaded on first use and cached until OnDestroy.
        if (playBubble == null)
        {
            playBubble = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("PlayerBubble", false, true);
        }

        bubbleCtrl = UGUITool.AddMissingComponent<ScenePlayBubble>(playBubblePool.Require(null, playBubble, true));

        float offset = RefGeneral.GetFloatValue("PlayBubbleOffset");
        bubbleCtrl.Init(_actor, new Vector3(0, offset, 0));

        // The bubble is reparented under the widget root with zero position, identity rotation and
        // unit scale.
        Transform root = UI3DWidgetManager.GetRoot(bubbleCtrl.gameObject).transform;
        bubbleCtrl.transform.SetParentEx(root, Vector3.zero, Quaternion.identity, Vector3.one);

        return bubbleCtrl;
    }


    private void OnEnterStage(params object[] _objs)
    {
        CurBubbleNum = 0;
        OnEnterStageShow();
    }

    /// <summary>
    /// 进入关卡显示气泡
    /// </summary>
    private void OnEnterStageShow()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList.Count; i++)
            {
                string content = GetBubbleContent(Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].Refdata.Id, PlayBubbleType.BattleStart);
                // An empty string means no bubble this time: no config entry, the event disabled,
                // no lines, or a failed chance roll.
                if (!string.IsNullOrEmpty(content))
                {
                    Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList[i].ActorObj.InitBubble(content, PlayBubbleType.BattleStart);
                }
            }          
        }
    }


    /// <summary>
    /// 回收气泡
    /// </summary>
    public void Recycle(GameObject _playBubble)
    {
        playBubblePool.Recycle(_playBubble, false);
    }


    /// <summary>
    /// 获取气泡信息
    /// </summary>
    public string GetBubbleContent(int _actorID, PlayBubbleType _type)
    {
        RefActorBubble actorInfo = RefActorBubble.GetRefData(_actorID);
        string content = string.Empty;
        // An ID of 0 is treated as having no config entry for this actor.
        if (actorInfo.ID == 0)
        {
            return content;
        }

        float currVale = 0f;
        // Integer Random.Range excludes its upper bound, so probability is 0 to 99.
        int probability = UnityEngine.Random.Range(0, 100);

        // Types not handled below return the empty string.
        switch (_type)
        {
            case PlayBubbleType.BattleStart:    //开场说话
                if (actorInfo.IsBattleStart == false || actorInfo.BattleStartID.Count == 0)
                {
                    return content;
                }
                // The chance is a fraction scaled to percent: 0.3 becomes 30, so rolls 0 to 29
                // pass, 30 times in 100; a value of 1 or more always passes.
                currVale = actorInfo.BattleStartVale * 100;
                if (probability < currVale)
                {
                    int index = UnityEngine.Random.Range(0, actorInfo.BattleStartID.Count);
                    content = actorInfo.BattleStartID[index];
                }
                break;
            case PlayBubbleType.ActorDead:      //英雄死亡
                if (actorInfo.IsActorDead == false || actorInfo.ActorDeadID.Count == 0)
                {
                    return content;
                }

                currVale = actorInfo.ActorDeadVale * 100;
                if (probability < currVale)
                {
                    int index = UnityEngine.Random.Range(0, actorInfo.ActorDeadID.Count);
                    content = actorInfo.ActorDeadID[index];
                }
                break;
            case PlayBubbleType.EnemyCome:      //来了小怪或者BOSS 
                if (actorInfo.IsEnemyCome == false || actorInfo.EnemyComeID.Count == 0)
                {
                    return content;
                }
                currVale = actorInfo.EnemyComeVale * 100;
                if (probability < currVale)
                {
                    int index = UnityEngine.Random.Range(0, actorInfo.EnemyComeID.Count);
                    content = actorInfo.EnemyComeID[index];
                }
     
                break;
        }
        return content;
    }

}
