using UnityEngine;

public class SkipGuide : MonoBehaviour {

    /// <summary>
    /// Seconds of continuous pressing needed before the skip prompt appears.
    /// </summary>
    private float totalTime = 15f;
    private int halfWidth;
    private int halfHeight;
    private float touchTime = 0;

    /// <summary>
    /// Static, so once the guide has been skipped, every SkipGuide instance stays idle.
    /// </summary>
    private static bool isDone = false;

    private string content;
    private string confirm;
    private string cancel;

    void Start()
    {
        halfWidth = Screen.width / 2;
        halfHeight = Screen.height / 2;
    }

    void SkipAllGuide()
    {
        Singleton<GameGuideManager>.Instance.SaveAllPoint();
        isDone = true;
    }
	
	// Update is called once per frame
	void Update () {
        if (isDone)
        {
            return;
        }
        if (NewGuideSkipConfirmBox.opening)
        {
            return;
        }
        if (Singleton<StageMgr>.Instance.Stage is MainStage && Singleton<GameGuideManager>.Instance.InGuiding)
        {
            TouchCaptured();


            if (touchTime > totalTime)
            {
                // The guide is closed before the prompt opens, so it does not cover the confirm
                // box; while the box is open, Update returns early.
                Singleton<GameGuideManager>.Instance.CloseGuide(false);


                NewGuideSkipConfirmBox guideSkipMsgBox = NewGuideSkipConfirmBox.OpenSkipMsgBox();
                guideSkipMsgBox.SetAction(SkipAllGuide, null);
                touchTime = 0;
            }
        }
	}

    /// <summary>
    /// Only the last touch decides the result: any touch outside the upper-right quarter of the
    /// screen, or one that has ended, resets the timer.
    /// </summary>
    float TouchCaptured()
    {
        bool isTouch = false;
        int count = Input.touchCount;
        if (count > 0 && UnityEngine.EventSystems.EventSystem.current != null)
        {
            for (int i = 0; i < count; i++)
            {
                Touch one = Input.GetTouch(i);
                isTouch = one.phase == TouchPhase.Began || one.phase == TouchPhase.Moved
                    || one.phase == TouchPhase.Stationary;

                var fingerPosition = one.position;
                if (isTouch && IsTouchInZone(fingerPosition))
                {
                    touchTime += Time.deltaTime;
                }
                else
                {
                    touchTime = 0;
                }
            }
        }
        return touchTime;
    }

    bool IsTouchInZone(Vector2 touchPosition)
    {
        // In screen coordinates y grows upward, so this zone is the top-right quarter.
        return touchPosition.x > halfWidth && touchPosition.y > halfHeight;
    }
}
