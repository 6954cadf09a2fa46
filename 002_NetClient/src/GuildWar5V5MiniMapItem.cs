/*
 * Places one minimap icon by mapping a world position into the parent minimap's rect. World x is
 * divided by scale.x and world z by scale.y, and both results are negated when the mirror flag is
 * on. Actor icons follow their target in LateUpdate, while buff icons are placed once at
 * initialisation. UnInitialize clears the binding and hides the object so the minimap can pool it.
 */
using UnityEngine;

public class GuildWar5V5MiniMapItem : MonoBehaviour
{
    #region 成员变量

    // 要绑定的Actor
    private ActorInfo m_BindedTargert;
    // 是否需要再正负之间进行变换
    private bool m_IsNeedTrans;
    // 小地图Item的RectTransform
    private RectTransform m_RectTransform;
    //缓存前一个位置
    private Vector3 m_PrevPosition;
    // 缓存对应的小地图
    private GuildWar5V5MiniMap m_Container;
    /// <summary>
    /// Null for buff icons, and after UnInitialize, which stops LateUpdate from moving the icon.
    /// </summary>
    public ActorInfo BindedTarget
    {
        get { return m_BindedTargert; }
    }

    public bool IsNeedTrans
    {
        get { return m_IsNeedTrans; }
        // Every assignment of true negates the current position, whatever the previous value;
        // assigning false leaves the position unchanged.
        set
        {
            m_IsNeedTrans = value;
            if (m_RectTransform)
            {
                Vector3 localPos = m_RectTransform.localPosition;
                if(IsNeedTrans)
                {
                    localPos.y = -localPos.y;
                    localPos.x = -localPos.x;
                }
                m_RectTransform.localPosition = localPos;
            }
        }
    }

    #endregion

    #region 方法

    public void Initialize(ActorInfo target, GuildWar5V5MiniMap container, bool isNeedTrans)
    {
        // Centre anchors make local (0,0) the middle of the minimap; the RectTransform is fetched
        // again after UnInitialize has cleared it.
        m_IsNeedTrans = false;
        if (m_RectTransform == null)
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        }

        m_BindedTargert = target;
        m_Container = container;
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        m_IsNeedTrans = isNeedTrans;
        UpdatePosition(target.Position);
    }

    // 初始化Buff图标
    public void Initialize(NetSceneBuffItem target, GuildWar5V5MiniMap container, bool isNeedTrans)
    {
        m_IsNeedTrans = false;
        if (m_RectTransform == null)
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        }

        m_BindedTargert = null;
        m_Container = container;
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        m_IsNeedTrans = isNeedTrans;
        Vector3 newPos = target.position;
        // With scale (0.5,0.5), a buff at (10, y, -4) lands at local (20,-8); with the mirror flag
        // on it lands at (-20,8).
        Vector3 localPos = new Vector3(newPos.x / m_Container.scale.x, target.position.z / m_Container.scale.y, 0);
        if (IsNeedTrans)
        {
            localPos.y = -localPos.y;
            localPos.x = -localPos.x;
        }

        m_RectTransform.localPosition = localPos;
    }

    private void LateUpdate()
    {
        // Dead or unbound targets keep their last drawn position.
        if (m_BindedTargert == null || m_BindedTargert.IsDead())
        {
            return;
        }
        Vector3 newPos = m_BindedTargert.Position;

        // Skips moves under 0.5 on both x and z; m_PrevPosition changes only when the icon is
        // redrawn, so small steps add up until they cross the threshold.
        if (newPos == m_PrevPosition || (Mathf.Abs(newPos.x - m_PrevPosition.x) < 0.5f && Mathf.Abs(newPos.z - m_PrevPosition.z) < 0.5f))
        {
            return;
        }

        UpdatePosition(newPos);
    }

    private void UpdatePosition(Vector3 Position)
    {
        Vector3 localPos = new Vector3(Position.x / m_Container.scale.x, Position.z / m_Container.scale.y, 0);
        if (m_IsNeedTrans)
        {
            localPos.y = -localPos.y;
            localPos.x = -localPos.x;
        }

        m_RectTransform.localPosition = localPos;
        m_PrevPosition = Position;
    }

    public void UnInitialize()
    {
        // Going through the setter with false clears the flag without moving the icon, before the
        // RectTransform reference is dropped.
        IsNeedTrans = false;
        m_BindedTargert = null;
        gameObject.SetActive(false);
        m_Container = null;
        m_RectTransform = null;
    }

    #endregion
}
