/*
 * Plays a countdown in which each number starts at maxScale and shrinks during its second, then
 * shows the Go_Fight object at zero and closes the window one second later. AddSubscribe reads the
 * starting count from the UGCCountDownWinBiz and resets the timers and scales, and Update then
 * drives each step from Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
public class UGCCountDownWin : UIBaseWindow
{
    private UGCCountDownWinBiz m_WinBiz;
    private Text m_TxtCountdownNum;
    private GameObject m_GoFightWord;

    /// <summary>
    /// Number currently shown; it drops by one each time m_CalculateTime runs out.
    /// </summary>
    private int m_PrevTime;
    /// <summary>
    /// Seconds left in the current step, reset to 1 at the start of each step.
    /// </summary>
    private float m_CalculateTime;
    /// <summary>
    /// Grows by 2 every frame and lowers the scale factor, so shrinking speeds up within a second;
    /// it is reset at each step.
    /// </summary>
    private float m_accumSpeed;
    public int maxScale = 15;
    public int minScale = 1;

    protected sealed override void OnInitGUI()
    {
        base.OnInitGUI();
        m_TxtCountdownNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_CountDownNumber");
        m_GoFightWord = transform.Find("Go_Fight").gameObject;
    }

    protected sealed override void OnPreOpen()
    {
        base.OnPreOpen();

        int currentTime = (int)(m_CalculateTime - Time.deltaTime);
        if (currentTime != m_PrevTime)
        {
            m_PrevTime = currentTime;
        }
    }

    protected sealed override void Update()
    {
        base.Update();
        Transform t = null;
        if (m_PrevTime <= 0)
        {
            if (m_TxtCountdownNum.gameObject.activeSelf)
                m_TxtCountdownNum.gameObject.SetActive(false);
            if (!m_GoFightWord.activeSelf)
                m_GoFightWord.SetActive(true);
            t = m_GoFightWord.transform;
        }
        else
        {
            if (!m_TxtCountdownNum.gameObject.activeSelf)
                m_TxtCountdownNum.gameObject.SetActive(true);
            if (m_GoFightWord.activeSelf)
                m_GoFightWord.SetActive(false);
            t = m_TxtCountdownNum.transform;
        }
        m_CalculateTime -= Time.deltaTime;
        // Example: with maxScale 15, minScale 1, m_accumSpeed 10 and 0.5 s left, scale is (15 - 1
        // - 10) * 0.5 = 2; anything below minScale is raised to minScale.
        float scale = (maxScale - minScale - m_accumSpeed) * m_CalculateTime;
        if (scale < minScale)
            scale = minScale;
        m_accumSpeed += 2.0f;

        t.localScale = new Vector3(scale, scale, scale);
        if (m_CalculateTime <= 0)
        {
            // 小于等于0说明这一秒已经走完了
            // 开始减一计数, 同时重置计算计时器
            m_PrevTime -= 1;
            m_accumSpeed = 0;
            if (m_PrevTime < 0)
            {
                // 当<0表示读秒完毕
                m_GoFightWord.SetActive(false);
                Singleton<UIWindowController>.Instance.CloseWindow("UGCCountDownWin");
            }
            else
            {
                // A new step restarts at full scale with the new number; at 0 the text is set, but
                // from the next frame Update shows the Go_Fight object instead.
                m_CalculateTime = 1;
                t.localScale = new Vector3(maxScale, maxScale, maxScale);
                m_TxtCountdownNum.text = m_PrevTime.ToString();
            }
        }
    }

    protected sealed override void AddSubscribe()
    {
        base.AddSubscribe();
        m_WinBiz = windowBiz as UGCCountDownWinBiz;
        if (m_WinBiz != null)
        {
            // Without a UGCCountDownWinBiz the count keeps its previous value.
            m_PrevTime = (int)(m_WinBiz.countTime);
        }
        m_CalculateTime = 1;
        m_accumSpeed = 0;
        m_TxtCountdownNum.transform.localScale = new Vector3(maxScale, maxScale, maxScale);
        m_GoFightWord.transform.localScale = new Vector3(maxScale, maxScale, maxScale);
        m_TxtCountdownNum.text = m_PrevTime.ToString();
    }

    protected sealed override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected sealed override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected sealed override void OnAfterClose()
    {
        base.OnAfterClose();
        m_WinBiz = null;
    }
}
