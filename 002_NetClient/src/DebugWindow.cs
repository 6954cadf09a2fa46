/*
 * Draws a debug panel near the right edge while the static isOpen flag is set. The panel holds
 * render and resource switches stored through LocalSave, each under a key equal to its property
 * name. It also offers tools to open or close a UI window by a typed name and to show or hide the
 * UI layer on the UI camera. A second column further left holds a Create button. Force_ND and
 * Force_HD act as a pair: after a click on either one, at most one of them is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugWindow : MonoBehaviour
{
    public static bool isOpen = false;

    #region config func

    /// <summary>
    /// Reads and writes go straight to LocalSave with no cached field, so the toggles below show
    /// whatever is stored.
    /// </summary>
    public static bool AdjustByWidth
    {
        get { return LocalSave.GetBool("AdjustByWidth"); }
        set { LocalSave.SetBool("AdjustByWidth", value); }
    }

    public static bool Force_ND
    {
        get { return LocalSave.GetBool("Force_ND"); }
        set { LocalSave.SetBool("Force_ND", value); }
    }

    public static bool Force_HD
    {
        get { return LocalSave.GetBool("Force_HD"); }
        set { LocalSave.SetBool("Force_HD", value); }
    }

    public static bool ForceRes_9_16
    {
        get { return LocalSave.GetBool("ForceRes_9_16"); }
        set { LocalSave.SetBool("ForceRes_9_16", value); }
    }

    public static bool CloseUnloadRes
    {
        get { return LocalSave.GetBool("CloseUnloadRes"); }
        set { LocalSave.SetBool("CloseUnloadRes", value); }
    }

    public static bool RealTimeGC
    {
        get { return LocalSave.GetBool("RealTimeGC"); }
        set { LocalSave.SetBool("RealTimeGC", value); }
    }

    public static bool ClosePreview
    {
        get { return LocalSave.GetBool("ClosePreview"); }
        set { LocalSave.SetBool("ClosePreview", value); }
    }

    public static bool ShowUI
    {
        get { return LocalSave.GetBool("ShowUI"); }
        set { LocalSave.SetBool("ShowUI", value); }
    }
    #endregion

    public void OnGUI()
    {
        if (!isOpen)
            return;
        Show_Open();
    }

    /// <summary>
    /// Called before one force flag is set, so a click here never leaves both flags on.
    /// </summary>
    void ClearAllForce()
    {
        Force_ND = false;
        Force_HD = false;
    }

    /// <summary>
    /// Looked up by path on the first camera button click and reused after that.
    /// </summary>
    private Camera uiCamera;
    /// <summary>
    /// Holds the editable name passed to OpenWindow and CloseWindow; it persists across passes
    /// because GUI.TextField returns the edited string each time.
    /// </summary>
    private string uiName = "xxxWin";

    void Show_Open()
    {
        int posX = Screen.width - 150;
        int nPosY = 10;
        int nWidth = 100;
        // Integer row height, e.g. 40 * 720 / 640 = 45 px.
        int nHeight = 40 * Screen.height / 640;

        //close
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "Close"))
        {
            isOpen = false;
        }
        nPosY += nHeight;

        // The second advance leaves an empty row between Close and the toggles.
        nPosY += nHeight;
        {
            // GUI.Toggle returns the new state, and the setter runs only when that differs from
            // the stored value. Example: with Force_ND on and Force_HD off, ticking HD gives
            // curState false, both flags are cleared, then HD is set true, leaving ND off and HD
            // on. Unticking a flag that is on clears both.
            if (Force_ND != GUI.Toggle(new Rect(posX, nPosY, nWidth * 2, nHeight), Force_ND, "Force_ND"))
            {
                bool curState = Force_ND;
                ClearAllForce();
                Force_ND = !curState;
            }
        }
        nPosY += nHeight;
        {
            if (Force_HD != GUI.Toggle(new Rect(posX, nPosY, nWidth * 2, nHeight), Force_HD, "Force_HD"))
            {
                bool curState = Force_HD;
                ClearAllForce();
                Force_HD = !curState;
            }
        }
        nPosY += nHeight;
        // Assigned directly, so LocalSave is written on every GUI pass rather than only when the
        // value changes.
        ForceRes_9_16 = GUI.Toggle(new Rect(posX, nPosY, nWidth * 2, nHeight), ForceRes_9_16, "ForceRes_9_16");
        nPosY += nHeight;
        {
            // Same compare-and-flip pattern, at half the width of the force toggles; the row
            // advance sits inside each block.
            if (AdjustByWidth != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), AdjustByWidth, "AdjustByWidth"))
            {
                AdjustByWidth = !AdjustByWidth;
            }
            nPosY += nHeight;
        }
        {
            if (CloseUnloadRes != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), CloseUnloadRes, "CloseUnloadRes"))
            {
                CloseUnloadRes = !CloseUnloadRes;
            }
            nPosY += nHeight;
        }
        {
            if (RealTimeGC != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), RealTimeGC, "RealTimeGC"))
            {
                RealTimeGC = !RealTimeGC;
            }
            nPosY += nHeight;
        }
        {
            if (ClosePreview != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), ClosePreview, "ClosePreview"))
            {
                ClosePreview = !ClosePreview;
            }
            nPosY += nHeight;
        }
        {
            if (ShowUI != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), ShowUI, "ShowUI"))
            {
                ShowUI = !ShowUI;
            }
            nPosY += nHeight;
        }
        GUI.Label(new Rect(posX, nPosY, nWidth, nHeight), "UIName: ");
        nPosY += nHeight;
        // The field sits 40 px right of the label, on the row below it.
        uiName = GUI.TextField(new Rect(posX + 40, nPosY, nWidth, nHeight), uiName);
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "Open"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow(uiName, null, null);
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "Close"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow(uiName, true);
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "OpenUICamera"))
        {
            if (uiCamera == null)
                uiCamera = GameObject.Find("UIRoot/UICamera").GetComponent<Camera>();
            // NameToLayer gives the layer index, or -1 when the name is missing, which & 31 maps
            // to 31. Shifting sets that single bit, e.g. layer 5 gives 1 << 5 = 32, which is OR-ed
            // into the mask so the camera renders that layer.
            uiCamera.cullingMask |= 1 << (LayerMask.NameToLayer("UI") & 31);
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "CloseUICamera"))
        {
            if (uiCamera == null)
                uiCamera = GameObject.Find("UIRoot/UICamera").GetComponent<Camera>();
            // AND with the inverted bit clears only that layer and leaves the other layers as they
            // were.
            uiCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("UI") & 31));
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "CloseAll"))
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "CloseNone"))
        {
        }
        // The second column starts 200 px left of the first and restarts at the second row.
        posX = Screen.width - 150 - 200;
        nPosY = 10;
        nPosY += nHeight;
        // The nested buttons below are laid out only during the GUI pass in which Create reports a
        // click.
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "Create"))
        {
            nPosY += nHeight;
            if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "OpenAll"))
            {
            }
            nPosY += nHeight;
            if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "CloseAll"))
            {
            }
            nPosY += nHeight;
            if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "UnloadClose"))
            {
            }
            nPosY += nHeight;
            if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "DestoryAll"))
            {
            }
            nPosY += nHeight;
            if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "DestoryOther"))
            {
                List<string> exceptnames = new List<string>();
                exceptnames.Add("PlayerResourceBarWindow");
                exceptnames.Add("MainWindow");
            }
        }
    }
}
