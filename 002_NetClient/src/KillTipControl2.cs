/*
 * Shows one kill notice with killer and victim names on a red or blue background, keeps it fully
 * opaque for LIFE_TIME seconds, then fades each visible element to transparent over FADE_OUT_TIME
 * seconds and recycles itself. Init must be called each time the tip is shown, because it restores
 * the full alpha that a previous fade took away. LateUpdate drives both timers and passes the tip
 * to TipMgr.Recycle once the fade has run out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 击杀显示Tip2.0
/// </summary>
public class KillTipControl2 : MonoBehaviour
{
    /// <summary>
    /// 持续时间
    /// </summary>
    private const float LIFE_TIME = 2f;

    /// <summary>
    /// 渐隐时间
    /// </summary>
    private const float FADE_OUT_TIME = 0.3f;
    #region UI
    //背景
    public Image m_Img_RedBg;
    public Image m_Img_BlueBg;

    //名字Text
    public Text m_Txt_LeftName;
    public Text m_Txt_RightName;
    #endregion
    /// <summary>
    /// 上闪光
    /// </summary>
    private Image m_Img_Top;
    /// <summary>
    /// 下闪光
    /// </summary>
    private Image m_Img_Bottom;
    /// <summary>
    /// 闪光
    /// </summary>
    private Image m_Img_Icon;

    /// <summary>
    /// 击杀者是否为其他玩家 true为蓝 false 为红
    /// </summary>
    private bool isKillOther;

    /// <summary>
    /// 计时器
    /// </summary>
    private float lifeTimer;
    /// <summary>
    /// 渐隐计时器
    /// </summary>
    private float fadeOutTimer;

    /// <summary>
    /// 当Tip回收时调用的委托
    /// </summary>
    private Action recycleCallBack;
    /// <summary>
    /// The flash and icon images are looked up by child name, so the prefab needs children with
    /// exactly these names; the backgrounds and name texts are not looked up here.
    /// </summary>
    void Awake()
    {
        // 按名字查找获得控件
        m_Img_Top = UGUITool.GetChildControl<Image>(gameObject, "Img_LighteTop");
        m_Img_Bottom = UGUITool.GetChildControl<Image>(gameObject, "Img_LighteBottom");
        m_Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Kill");
    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    /// <param name="_isKillOther">击杀方 true 击杀者为除己方外的其他玩家叫（谁也不是默认）</param>
    /// <param name="_name1">击杀者</param>
    /// <param name="_name2">被击杀者</param>
    /// <param name="_recycleCallBack">回收时调用的委托</param>
    public void Init(bool _isKillOther, string _name1, string _name2, Action _recycleCallBack)
    {
        m_Txt_LeftName.text = _name1;
        m_Txt_RightName.text = _name2;

        recycleCallBack = _recycleCallBack;//可能会为空，为空则上层不做任何操作

        isKillOther = _isKillOther;

        // true shows the blue background and hides the red one; false does the reverse.
        m_Img_RedBg.gameObject.SetActive(!_isKillOther);
        m_Img_BlueBg.gameObject.SetActive(_isKillOther);

        // fadeOutTimer is not set here, so a fade only starts once this 2 second countdown drops
        // below zero.
        lifeTimer = LIFE_TIME;//设置存在时间

        // Only the active background gets its alpha back to 1; the elements below are always
        // reset, undoing what an earlier fade left behind.
        if (_isKillOther)
        {
            m_Img_BlueBg.color = new Color(m_Img_BlueBg.color.r, m_Img_BlueBg.color.g, m_Img_BlueBg.color.b, 1f);
        }
        else
        {
            m_Img_RedBg.color = new Color(m_Img_RedBg.color.r, m_Img_RedBg.color.g, m_Img_RedBg.color.b, 1f);
        }

        m_Img_Top.color = new Color(m_Img_Top.color.r, m_Img_Top.color.g, m_Img_Top.color.b, 1f);
        m_Img_Bottom.color = new Color(m_Img_Bottom.color.r, m_Img_Bottom.color.g, m_Img_Bottom.color.b, 1f);

        m_Txt_LeftName.color = new Color(m_Txt_LeftName.color.r, m_Txt_LeftName.color.g, m_Txt_LeftName.color.b, 1f);
        m_Txt_RightName.color = new Color(m_Txt_RightName.color.r, m_Txt_RightName.color.g, m_Txt_RightName.color.b, 1f);

        m_Img_Icon.color = new Color(m_Img_Icon.color.r, m_Img_Icon.color.g, m_Img_Icon.color.b, 1f);
    }

    /// <summary>
    /// OnLifeEnd arms the fade before the fade block runs, so fading starts in the same frame the
    /// life time runs out.
    /// </summary>
    void LateUpdate()
    {
        //计时器减少
        if (lifeTimer > 0)
        {
            lifeTimer -= Time.deltaTime;
            if (lifeTimer < 0)
            {
                OnLifeEnd();//生命周期结束
            }
        }

        //渐隐
        if (fadeOutTimer > 0)
        {
            fadeOutTimer -= Time.deltaTime;
            // Alpha falls linearly from 1 to 0 as the timer runs down: 0.15 s left of 0.3 gives
            // 0.5.
            float alpha = fadeOutTimer / FADE_OUT_TIME;

            //背景-------
            if (isKillOther)
            {
                m_Img_BlueBg.color = new Color(m_Img_BlueBg.color.r, m_Img_BlueBg.color.g, m_Img_BlueBg.color.b, alpha);
            }
            else
            {
                m_Img_RedBg.color = new Color(m_Img_RedBg.color.r, m_Img_RedBg.color.g, m_Img_RedBg.color.b, alpha);
            }

            //上下闪光--------
            m_Img_Top.color = new Color(m_Img_Top.color.r, m_Img_Top.color.g, m_Img_Top.color.b, alpha);
            m_Img_Bottom.color = new Color(m_Img_Bottom.color.r, m_Img_Bottom.color.g, m_Img_Bottom.color.b, alpha);

            //名字------
            m_Txt_LeftName.color = new Color(m_Txt_LeftName.color.r, m_Txt_LeftName.color.g, m_Txt_LeftName.color.b, alpha);
            m_Txt_RightName.color = new Color(m_Txt_RightName.color.r, m_Txt_RightName.color.g, m_Txt_RightName.color.b, alpha);

            //击杀---
            m_Img_Icon.color = new Color(m_Img_Icon.color.r, m_Img_Icon.color.g, m_Img_Icon.color.b, alpha);

            // Recycling happens on the frame the timer drops below zero, after that frame's alpha
            // update.
            if (fadeOutTimer < 0)
            {
                Recycle();
            }
        }
    }

    /// <summary>
    /// 回收Tip
    /// </summary>
    public void Recycle()
    {
        // The callback runs before the tip is passed to TipMgr and is skipped when Init was given
        // null.
        if (recycleCallBack != null)
        {
            recycleCallBack();//如果有委托方法则调用
        }

        TipMgr.Recycle(this);
    }

    /// <summary>
    /// 存在时间到
    /// </summary>
    private void OnLifeEnd()
    {
        fadeOutTimer = FADE_OUT_TIME;//设置渐隐时间
    }
}
