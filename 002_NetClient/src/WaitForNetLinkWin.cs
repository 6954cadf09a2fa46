/*
 * Shows a "waiting for network" hint whose trailing dots grow from one to four and then start
 * again. The four strings are built in OnPreOpen, and only when the language has changed since
 * they were last built. Update then advances through them on a timer. OnInitGUI must run before
 * Update, because Update writes into the text control it looks up.
 */
using UnityEngine;

using UnityEngine.UI;

public class WaitForNetLinkWin : UIBaseWindow
{
    GameObject goBackgroundContainer                    = null;
    Image imgCircelRing                                 = null;

    GameObject goHintMessage                            = null;
    Text txtHintMessage                                 = null;
    
    /// <summary>
    /// Position in hintMessage of the next string to show. It is not reset on open, so a reopened
    /// window carries on from where the cycle stopped.
    /// </summary>
    int index                                           = 0;
    float timer                                         = 0;
    /// <summary>
    /// Update measures elapsed time itself from realtimeSinceStartup, so the animation ignores
    /// Time.timeScale. This value is kept across close and reopen, so the first frame after
    /// reopening sees a large delta and shows a string at once.
    /// </summary>
    float timeAtLastFrame = 0;
    float deltaTime = 0;


    /// <summary>
    /// Seconds each string stays on screen; with four strings the full cycle repeats every 2
    /// seconds.
    /// </summary>
    float interval                                      = 0.5f;
    string[] hintMessage                                = new string[4];

    string refLanguageType                              = string.Empty;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goBackgroundContainer                           = transform.Find("GO_BackGround").gameObject;
        imgCircelRing                                   = UGUITool.GetChildControl<Image>(goBackgroundContainer, "Img_CircleRing");

        goHintMessage                                   = transform.Find("GO_HitMessage").gameObject;
        txtHintMessage                                  = UGUITool.GetChildControl<Text>(goHintMessage, "Txt_HitMessage");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Localized text is fetched again only when the selected language differs from the one
        // cached in refLanguageType.
        if(!refLanguageType.Equals(LanguageSelectedWin.currentLanguageType))
        {
            refLanguageType = LanguageSelectedWin.currentLanguageType;

            string hitMsg                               = GameMessage.GetLang("WaitForNet");

            hintMessage[0]                              = hitMsg + ".";
            hintMessage[1]                              = hitMsg + "..";
            hintMessage[2]                              = hitMsg + "...";
            hintMessage[3]                              = hitMsg + "....";
        }
    }

    protected override void Update()
    {
        base.Update();
        deltaTime = Time.realtimeSinceStartup - timeAtLastFrame;
        timeAtLastFrame = Time.realtimeSinceStartup;
        timer -= deltaTime;

        // Once the countdown goes below zero it is refilled with the full interval, not topped up,
        // so any overshoot is dropped. Example: if timer reaches -0.1, it becomes 0.5.
        if (timer < 0)
        {
            timer                                       = interval;

            txtHintMessage.text                         = hintMessage[index];
            index++;

            // Wraps after the fourth string: index goes 0,1,2,3,0.
            if (index >= hintMessage.Length)
                index                                   = 0;
        }
    }
}
