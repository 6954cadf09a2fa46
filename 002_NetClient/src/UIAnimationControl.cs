using System;
using UnityEngine;

/// <summary>
/// Tells when the legacy Animation on this object stops playing: AnimationEndEvent is raised once
/// each time a played clip ends (pooled notices recycle themselves on it).
/// </summary>
public class UIAnimationControl : MonoBehaviour
{
    public event Action AnimationEndEvent;

    private Animation anim;
    private bool wasPlaying;

    private void Awake()
    {
        anim = GetComponent<Animation>();
    }

    private void OnDisable()
    {
        wasPlaying = false;
    }

    private void LateUpdate()
    {
        if (anim == null)
        {
            return;
        }
        bool playing = anim.isPlaying;
        if (wasPlaying && !playing)
        {
            wasPlaying = false;
            if (AnimationEndEvent != null)
            {
                AnimationEndEvent();
            }
            return;
        }
        wasPlaying = playing;
    }
}
