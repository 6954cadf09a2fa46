using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One floating text tip from TipMgr's pool. After Init it stays for LIFE_TIME seconds, fades over
/// FADE_OUT_TIME, then calls its recycle callback and goes back to the pool. Recycle called from
/// outside returns it at once without the callback: the caller already let go of it.
/// </summary>
public class TipControl : MonoBehaviour
{
    /// <summary>
    /// 持续时间
    /// </summary>
    private const float LIFE_TIME = 2f;

    /// <summary>
    /// 渐隐时间
    /// </summary>
    private const float FADE_OUT_TIME = 0.3f;

    private Text txtContent;
    private float lifeTimer;
    private float fadeOutTimer;
    private Action recycleCallBack;

    private void Awake()
    {
        txtContent = GetComponentInChildren<Text>(true);
    }

    public void Init(string _content, Action _recycleCallBack)
    {
        if (txtContent == null)
        {
            txtContent = GetComponentInChildren<Text>(true);
        }
        txtContent.text = _content;
        recycleCallBack = _recycleCallBack;
        lifeTimer = LIFE_TIME;
        fadeOutTimer = 0f;
        // A pooled tip may come back half faded.
        UGUITool.UISetAlpha(gameObject, 1f);
    }

    private void LateUpdate()
    {
        if (lifeTimer > 0f)
        {
            lifeTimer -= Time.deltaTime;
            if (lifeTimer <= 0f)
            {
                fadeOutTimer = FADE_OUT_TIME;
            }
            return;
        }
        if (fadeOutTimer > 0f)
        {
            fadeOutTimer -= Time.deltaTime;
            UGUITool.UISetAlpha(gameObject, Mathf.Max(0f, fadeOutTimer / FADE_OUT_TIME));
            if (fadeOutTimer <= 0f)
            {
                Action callBack = recycleCallBack;
                Recycle();
                if (callBack != null)
                {
                    callBack();
                }
            }
        }
    }

    /// <summary>
    /// Back to TipMgr's pool now; the recycle callback is dropped.
    /// </summary>
    public void Recycle()
    {
        recycleCallBack = null;
        lifeTimer = 0f;
        fadeOutTimer = 0f;
        TipMgr.Recycle(this);
    }
}
