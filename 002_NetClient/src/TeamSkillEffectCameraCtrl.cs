/*
 * Fades a sprite overlay from opaque to clear over duration seconds, then raises
 * TeamSkillEfffectCompleteEvent. Restarting stops any running fade first. SetBalckAlpha sets the
 * alpha directly.
 */
using System.Collections;
using UnityEngine;

// 組隊技演出攝影機控制
public class TeamSkillEffectCameraCtrl : MonoBehaviour
{
    public SpriteRenderer BlackDrop;
    public float duration;

    public delegate void TeamSkillEffectHandler();

    public event TeamSkillEffectHandler TeamSkillEfffectCompleteEvent;

    public void DoBlackDropGradual()
    {
        StopCoroutine("CO_BlackDropGradual");
        StartCoroutine("CO_BlackDropGradual");
    }

    private IEnumerator CO_BlackDropGradual()
    {
        BlackDrop.color = new Color(1, 1, 1, 1);
        var currentDuration = duration;
        while (currentDuration > 0)
        {
            currentDuration -= Time.deltaTime;

            // Alpha is the remaining time over duration: with duration 2, alpha is 0.75 after 0.5
            // s.
            BlackDrop.color = new Color(1, 1, 1, currentDuration / duration);

            yield return null;
        }

        if (TeamSkillEfffectCompleteEvent != null)
            TeamSkillEfffectCompleteEvent();
    }

    public void SetBalckAlpha(float _alpha)
    {
        BlackDrop.color = new Color(1, 1, 1, _alpha);
    }
}
