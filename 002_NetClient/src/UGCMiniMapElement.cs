/*
 * Moves a minimap marker for one battle actor. Initialize stores the actor's instance id and type.
 * Update then places the marker horizontally from that actor's position each frame until
 * isTargetDead is set. A marker for the main hero also listens for captain changes and switches to
 * the new actor id. UnInitialize removes that listener.
 */
using UnityEngine;
/// <summary>
/// UGC战斗小地图元素
/// </summary>
public class UGCMiniMapElement : MonoBehaviour
{
    #region 成员	

    public bool isTargetDead;
    private int m_ActorInstId;
    public EFighterType FightType;
    private bool m_IsPlayer;
    public RectTransform rectTransform;

    #endregion

    #region 方法

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="instId"></param>
    public void Initialize(int instId, EFighterType fightType)
    {
        m_ActorInstId = instId;
        FightType = fightType;
        isTargetDead = false;
        rectTransform = transform as RectTransform;
        if (m_ActorInstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
        {
            m_IsPlayer = true;
            MsgSender.RegisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
        }
    }

    /// <summary>
    /// 反初始化
    /// </summary>
    public void UnInitialize()
    {
        if (m_IsPlayer) MsgSender.UnregisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
    }

    /// <summary>
    /// 每帧都调用该方法刷新双方的布局
    /// </summary>
    private void Update()
    {
        if (isTargetDead) return;
        var battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
        var actor = battleMgr.GetActor(m_ActorInstId);
        var pos = rectTransform.anchoredPosition;
        // Only x is recomputed; y keeps its current value.
        pos.x = UGCBattleMiniMapWin.CalculateX(actor.Position, actor.FighterType);
        rectTransform.anchoredPosition = pos;
    }

    private void OnSwitchCaptain(params object[] _objs)
    {
        // The first message argument is taken as the new actor instance id.
        m_ActorInstId = (int)(_objs[0]);
    }

    #endregion
}
