using System.Collections;
using UnityEngine;

/// <summary>ScreenWipe provides a number of screen transition effects you can use in your project</summary>
public class ScreenWipe : MonoBehaviour
{
    private Texture tex;
    private RenderTexture renderTex;
    private Texture2D tex2D;
    private float alpha;
    private bool reEnableListener;
    private AnimationCurve curve;
    private bool useCurve;
    private bool isWorking;
    /// <summary>
    /// Holds the first instance that wakes; a later one only logs a warning and leaves this
    /// unchanged.
    /// </summary>
    public static ScreenWipe use;

    void Awake()
    {
        if (use)
        {
            CatDebugger.LogWarning("Only one instance of ScreenCrossFadePro is allowed");
            return;
        }
        use = this;
        // Kept off so OnGUI draws nothing until CameraSetup turns the component on for a fade.
        enabled = false;
    }

    void OnGUI()
    {
        if (isWorking)
        {
            // A very low depth draws this GUI over other OnGUI layers.
            GUI.depth = -9999999;
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex, ScaleMode.ScaleToFit, false);
        }
    }

    IEnumerator AlphaTimer(float time)
    {
        // Fade speed per second. A 2 second fade gives a rate of 0.5, so at 60 frames per second
        // each frame moves about 0.008.
        float rate = 1 / time;
        if (useCurve)
        {
            // The curve is sampled from 1 back to 0, so its right end sets the alpha at the start
            // of the fade.
            float timer = 1;
            while (timer > 0)
            {
                alpha = curve.Evaluate(timer);
                timer -= Time.deltaTime * rate;
                yield return 0;
            }
        }
        else
        {
            alpha = 1;
            while (alpha > 0)
            {
                alpha -= Time.deltaTime * rate;
                yield return 0;
            }
        }
    }

    void CameraSetup(Camera cam1, Camera cam2, bool cam1Active, bool enableThis)
    {
        if(enableThis)
            enabled = true;

        cam1.gameObject.SetActive(cam1Active);
        cam2.gameObject.SetActive(true);

        // The new camera's listener is off during the fade, and reEnableListener records whether
        // to turn it back on.
        AudioListener txListener = cam2.GetComponent<AudioListener>();
        if (txListener)
        {
            reEnableListener = (txListener.enabled) ? true : false;
            txListener.enabled = false;
        }
    }

    void CameraCleanup(Camera cam1, Camera cam2)
    {
        AudioListener txListener = cam2.GetComponent<AudioListener>();
        if (txListener && reEnableListener)
        {
            txListener.enabled = true;
        }
        // Disabling the component stops OnGUI from drawing the old image.
        cam1.gameObject.SetActive(false);
        enabled = false;
    }

    /// <summary>CrossFadePro is a more powerful version of CrossFade</summary>
    /// <param name="cam1"> The old camera that will be visible until the CrossFade happens</param>
    /// <param name="cam2">The new camera you want to be visible after the CrossFade</param>
    /// <param name="time">The time in seconds of the CrossFade</param>
    /// <param name="_curve">Animation Curve used for the CrossFade interpolation</param>
    public IEnumerator CrossFadePro(Camera cam1, Camera cam2, float time, AnimationCurve _curve)
    {
        isWorking = true;
        curve = _curve;
        useCurve = true;

        if (!renderTex)
        {
            // Create & assign RenderTexture
            renderTex = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.Default);
        }

        // Enable cams
        cam1.enabled = cam2.enabled = true;

        // The current frame finishes before the old camera is redirected into the texture.
        yield return new WaitForEndOfFrame();
        cam1.targetTexture = renderTex;

        // The old camera keeps rendering live into this texture, which OnGUI draws over the new
        // camera's view.
        tex = renderTex;

        yield return 0;

        CameraSetup(cam1, cam2, true, true);

        StartCoroutine(AlphaTimer(time));
        // Runs alongside AlphaTimer, so cleanup follows once the alpha has reached about zero.
        yield return new WaitForSeconds(time);

        cam1.targetTexture = null;
      

        // Get rid of RenderTexture
        renderTex.Release();

        CameraCleanup(cam1, cam2);

        isWorking = false;
    }

    /// <summary>CrossFade blends two cameras together in a set amount of time using an optional Animation Curve</summary>
    /// <param name="cam1">The old camera that will be visible until the CrossFade happens</param>
    /// <param name="cam2">The new camera you want to be visible after the CrossFade</param>
    /// <param name="time">The time in seconds of the CrossFade</param>
    /// <param name="_curve">Animation Curve used for the CrossFade interpolation</param>
    public IEnumerator CrossFade(Camera cam1, Camera cam2, float time, AnimationCurve _curve)
    {
        isWorking = true;
        curve = _curve;
        useCurve = true;

        if (!tex2D)
        {
            // Create & assign Texture2D
            tex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }

        // ReadPixels reads the rendered screen, so it must run after the frame is drawn.
        yield return new WaitForEndOfFrame();

       // Read screen contents into the texture
       tex2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
       // Apply uploads the read pixels so the GUI can draw the frozen frame.
       tex2D.Apply();
        tex = tex2D;

        yield return 0;

        // Unlike CrossFadePro, the old camera is switched off at once, and only the still image
        // fades out.
        CameraSetup(cam1, cam2, false, true);

        StartCoroutine(AlphaTimer(time));
        yield return new WaitForSeconds(time);
        CameraCleanup(cam1, cam2);
        isWorking = false;
    }
}
