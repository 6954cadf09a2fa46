/*
 * Picks the CanvasScaler match for the device aspect ratio, and only when the scaler uses
 * MatchWidthOrHeight: screens wider than 16:9 match height (1), and all others match width (0).
 */
using UnityEngine;

public class UICanvasMatchMode : MonoBehaviour
{
	void Awake()
	{
        UnityEngine.UI.CanvasScaler scaler = GetComponent<UnityEngine.UI.CanvasScaler>();

        if (scaler != null
            &&  scaler.screenMatchMode == UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
        {
            float deviceRatio = Screen.width / (float)Screen.height;
            // 16: 9
            float benchmarkRatio = 1920f / 1080f;
            float epsilon = 0.0001f;
            // For example, 2340x1080 gives about 2.17, which is above 1.78, so the canvas is
            // height based.
            if (deviceRatio - benchmarkRatio > epsilon)
            {
                // height based
                scaler.matchWidthOrHeight = 1.0f;
            }
            else
            {
                // width based
                scaler.matchWidthOrHeight = 0f;
            }
        }
	}
}
