using System;
using UnityEngine;

/// <summary>
/// Turns the first touch into events with its screen position: onTouchDownE when it begins,
/// onTouchE while it moves or rests, onTouchUpE when it ends. The first read of Instance makes the
/// object that reads the touches when none exists.
/// </summary>
public class CatGesture : MonoBehaviour
{
    private static CatGesture instance;

    public event Action<Vector2> onTouchDownE;
    public event Action<Vector2> onTouchE;
    public event Action<Vector2> onTouchUpE;

    public static CatGesture Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CatGesture");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CatGesture>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        switch (touch.phase)
        {
            case TouchPhase.Began:
                if (onTouchDownE != null)
                {
                    onTouchDownE(touch.position);
                }
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (onTouchE != null)
                {
                    onTouchE(touch.position);
                }
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                if (onTouchUpE != null)
                {
                    onTouchUpE(touch.position);
                }
                break;
        }
    }
}
