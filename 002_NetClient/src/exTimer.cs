/*
 * Provides two struct timers, one counting seconds of Time.deltaTime and one counting frames, both
 * advanced by calling Tick once per frame. The first Tick after Start is skipped, and when the
 * count reaches the target onTimesUp fires before Stop raises onStop; a manual Stop raises only
 * onStop. Because they are structs, they must be ticked through the stored field, since a copy
 * advances separately.
 */
using UnityEngine;
using System;

[Serializable]
public struct exTimer
{
    public event Action onTimesUp;
    public event Action onStop;

    public void Start(float _duration)
    {
        started = true;
        firstFrame = false;
        counter = 0;
        frames = _duration;
    }
    public void Stop()
    {
        started = false;
        if (onStop != null)
            onStop();
    }
    public void Tick()
    {
        if (!started)
            return;

        if (!firstFrame)
        {
            firstFrame = true;
            return;
        }

        counter += Time.deltaTime;

        if (TimesUp())
        {
            if (onTimesUp != null)
                onTimesUp();
            Stop();
        }
    }

    public bool TimesUp()
    {
        return counter >= frames;
    }

    bool started;
    bool firstFrame;
    float frames;
    float counter;
}//exTimer

[Serializable]
public struct exFrameTimer
{
    public event Action onTimesUp;
    public event Action onStop;

    public void Start(int _frames)
    {
        started = true;
        firstFrame = false;
        counter = 0;
        frames = _frames;
    }
    public void Stop()
    {
        started = false;
        if (onStop != null)
            onStop();
    }
    public void Tick()
    {
        if (!started)
            return;

        if (!firstFrame)
        {
            firstFrame = true;
            return;
        }

        // With Start(3), the first Tick is skipped and the fourth Tick reaches 3 and fires.
        counter++;

        if (TimesUp())
        {
            if (onTimesUp != null)
                onTimesUp();
            Stop();
        }
    }

    public bool TimesUp()
    {
        return counter >= frames;
    }

    bool started;
    bool firstFrame;
    int frames;
    int counter;
}//exFrameTimer
