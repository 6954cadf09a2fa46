/*
 * Turns a press on a hero widget into a hero tooltip. Pointer down starts a timer, LateUpdate
 * opens the tooltip once the press has lasted longer than ResponePressTime, and pointer up closes
 * it. Clicks are reported through UIRootTwoD on their own, whether or not a tooltip opened.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 武将长按弹出tip
/// </summary>
public class HeroPressTipTrigger : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
{
    #region ContantField
    /// <summary>
    /// 响应弹出的时长
    /// </summary>
    private const float ResponePressTime = 0.1f;
    #endregion

    #region ExposeField
    /// <summary>
    /// 武将ID
    /// </summary>
    [SerializeField]
    private int m_HeroId = 0;
    #endregion

    #region InnerField

    /// <summary>
    /// 是否按着
    /// </summary>
    private bool isPress;

    /// <summary>
    /// 计时器
    /// </summary>
    private float timer;
    #endregion

    #region ExposeProperty

    public int heroId { get { return m_HeroId; } set { m_HeroId = value; } }
    #endregion

    #region UnityMethod

    //重置
    private void OnEnable()
    {
        // Clearing the press on enable stops a press that was cut short by deactivation from
        // opening a tooltip later.
        isPress = false;
        timer = 0f;
    }
    #endregion

    #region PointerHandler

    /// <summary>
    /// 按下
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;
        timer = 0f;
    }

    /// <summary>
    /// 抬起
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        GameMessage.CloseHeroToolTip();
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        UIRootTwoD.Instance.SendUseInteractiveDataToPhp(gameObject);
    }
    #endregion

    #region PrivateMethod

    private void LateUpdate()
    {
        if (isPress)
        {
            this.timer += Time.deltaTime;
            if (this.timer > ResponePressTime)
            {
                this.ShowTooltip();
                // Clearing isPress makes the tooltip open once per press instead of every frame.
                this.isPress = false;
            }
        }
    }

    /// <summary>
    /// 显示武将tip
    /// </summary>
    private void ShowTooltip()
    {
        // The default heroId of 0 passes this check.
        if (this.heroId >= 0)
        {
            GameMessage.OpenHeroToolTip(this.heroId);
        }
    }
    #endregion
}
