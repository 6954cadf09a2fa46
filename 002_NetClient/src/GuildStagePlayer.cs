/*
 * Drives one wandering guild member in the square. It spawns the actor at a random path node stand
 * point, then alternates between standing for a random time and walking to another random stand
 * point supplied by GuildStage. GuildStage calls Update and LateUpdate every frame. The animator's
 * action integer is 0 while standing and 1 while moving.
 */
using UnityEngine;
using PF;

public class GuildStagePlayer
{
    enum ThinkStep
    {
        Moving,
        Standing,
    }

    ThinkStep m_ThinkStep;

    GuildStage m_GuildStage;
    Player m_Player;
    float m_StandTime;
    float m_StartThinkTime;
    Vector3 m_PrevRequestPosition;

    public GuildStagePlayer(GuildStage guildStage, int actorId)
    {
        m_GuildStage = guildStage;

        GameObject go = GameObject.Instantiate(LocalAssetMgr.Instance.Load_Actor(actorId, false));
        m_Player = UGUITool.AddMissingComponent<Player>(go);
        m_Player.AddComponentForGuild();
        m_Player.InstId = m_GuildStage.GenerateActorInstId();
        if (m_Player.ActionController)
            m_Player.ActionController.enabled = true;
        if (m_Player.PathFindingAI)
            m_Player.PathFindingAI.enabled = true;
		m_Player.Exhibition(true, RefActor.GetRefData(actorId));
        m_Player.Position = m_GuildStage.RequestTestPosition();
        m_Player.gameObject.SetActive(true);
        m_Player.UsePathFinding = true;
        m_Player.RefreshGroundHeight();
        m_StartThinkTime = Time.time;
        // The first wait is 7 to 12 seconds. Later waits after each arrival are 2 to 5 seconds.
        m_StandTime = Random.Range(7.0f, 12.0f);
        m_ThinkStep = ThinkStep.Standing;

        if (m_Player.Animator)
        {
            m_Player.Animator.SetInteger("BaseLayerAction", 0);
            m_Player.Animator.SetFloat("Move_Speed", 1f);
        }
    }


    public int instanceId
    {
        get
        {
            // Returns 0 once the Unity object has been destroyed.
            return m_Player ? m_Player.InstId : 0;
        }
    }

    public Transform HeadMountPoint
    {
        get
        {
            if (m_Player)
                return m_Player.MountPoint;
            return null;
        }
    }

    public void Update()
    {
        switch (m_ThinkStep)
        {
            case ThinkStep.Standing:
                if (Time.time - m_StartThinkTime > m_StandTime)
                {
                    // The new target may be the spot the character already stands on, in which
                    // case the next Moving step ends at once.
                    m_PrevRequestPosition = m_GuildStage.RequestTestPosition();
                    m_Player.TrackingTargetPosition(m_PrevRequestPosition);
                    m_ThinkStep = ThinkStep.Moving;
                    if (m_Player.Animator)
                    {
                        m_Player.Animator.SetInteger("BaseLayerAction", 1);
                    }
                }
                break;
            case ThinkStep.Moving:
                // Arrival compares squared distance with the radius itself, not the radius
                // squared, so a radius of 0.25 means within 0.5 units. If path finding reports no
                // movement before arrival, the same target is requested again.
                float distSquare = Vector3.SqrMagnitude(m_PrevRequestPosition - m_Player.Position);
                if (distSquare <= m_Player.GetRadius())
                {
                    m_StandTime = Random.Range(2.0f, 5.0f);
                    m_StartThinkTime = Time.time;
                    m_ThinkStep = ThinkStep.Standing;
                    if (m_Player.Animator)
                    {
                        m_Player.Animator.SetInteger("BaseLayerAction", 0);
                    }
                }
                else if (m_Player.PathFindingAI.MovingState == 0)
                {
                    //运动已经结束
                    m_Player.TrackingTargetPosition(m_PrevRequestPosition);
                }
                break;
        }
    }

    public void LateUpdate()
    {
        if (m_Player)
        {
            m_Player.RefreshGroundHeight();
        }
    }
}
