/*
 * Pulses the object's scale from its starting size toward a target factor and back over a set
 * time. Trigger stores both values and restarts the coroutine, which multiplies the scale recorded
 * in Awake; OnEnable restores that scale.
 */
using UnityEngine;
using System.Collections;

public class HeartBeatScale : MonoBehaviour
{
    private float duration = 0.0f;
    private float timer = 0.0f;
    private Vector3 originalScale = Vector3.one;
    private float refScale = 1.0f;
    private float targetScale = 1.0f;

    public void Trigger(float _scale, float _duration)
    {
        targetScale = _scale;
        duration = _duration;

        if (this.gameObject.activeInHierarchy)
        {
            this.StopCoroutine("Co_HeartBeat");
            this.StartCoroutine("Co_HeartBeat");
        }
    }

    // Use this for initialization
    void Awake()
    {
        originalScale = this.transform.localScale;
    }

    void OnEnable()
    {
        timer = 0.0f;
        duration = 0.0f;

        this.transform.localScale = originalScale;
    }

    void OnDisable()
    {
        this.StopAllCoroutines();
    }

    IEnumerator Co_HeartBeat()
    {
        timer = 0.0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            // The sine of 0 to pi rises to 1 at mid-time and falls back, so target 1.2 over 0.5 s
            // peaks at 1.2 times the original size at 0.25 s.
            refScale = Mathf.Lerp(1.0f, targetScale, Mathf.Sin(timer / duration * 3.1415926f));
            this.transform.localScale = originalScale * refScale;
            yield return null;
        }

        this.transform.localScale = originalScale;
    }
}
