using UnityEngine;

/// <summary>
/// The first kill tip from TipMgr's pool: shown as it comes from the prefab, it stays for
/// LIFE_TIME seconds each time it is taken from the pool, fades over FADE_OUT_TIME and goes back.
/// KillTipControl2 is the newer tip with names and sides.
/// </summary>
public class KillTipControl : MonoBehaviour
{
    /// <summary>
    /// 持续时间
    /// </summary>
    private const float LIFE_TIME = 2f;

    /// <summary>
    /// 渐隐时间
    /// </summary>
    private const float FADE_OUT_TIME = 0.3f;

    private float lifeTimer;
    private float fadeOutTimer;

    private void OnEnable()
    {
        lifeTimer = LIFE_TIME;
        fadeOutTimer = 0f;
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
                TipMgr.Recycle(this);
            }
        }
    }
}
