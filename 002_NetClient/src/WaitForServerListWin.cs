/*
 * Shows a "waiting for server list" hint whose trailing dots grow from one to four and then start
 * again. OnPreOpen builds the four localized strings again only after a language change, and
 * Update steps through them every half second. It uses its own clock based on
 * realtimeSinceStartup, so a paused timeScale does not stop it. The text control comes from
 * OnInitGUI, which must run before Update.
 */
using UnityEngine;

using UnityEngine.UI;


public class WaitForServerListWin : UIBaseWindow
{
    GameObject goBackgroundContainer                = null;
    Image imgCircelRing                             = null;

    GameObject goHintMessage                        = null;
    Text txtHintMessage                             = null;

    
    int index                                       = 0;
    float timer                                     = 0;
    /// <summary>
    /// Kept across close and reopen. The first delta after reopening covers the whole closed
    /// period, so the countdown expires at once and the next string is shown straight away.
    /// </summary>
    float timeAtLastFrame = 0;
    float deltaTime = 0;


    float interval                                  = 0.5f;
    string[] hintMessage                                = new string[4];

    string refLanguageType                          = string.Empty;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goBackgroundContainer                       = transform.Find("GO_BackGround").gameObject;
        imgCircelRing                               = UGUITool.GetChildControl<Image>(goBackgroundContainer, "Img_CircleRing");

        goHintMessage                               = transform.Find("GO_HitMessage").gameObject;
        txtHintMessage                              = UGUITool.GetChildControl<Text>(goHintMessage, "Txt_HitMessage");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The strings are cached per language. Reopening the window under the same language reuses
        // them without another lookup.
        if(!refLanguageType.Equals(LanguageSelectedWin.currentLanguageType))
        {
            refLanguageType = LanguageSelectedWin.currentLanguageType;

            string hitMsg                           = GameMessage.GetLang("WaitForServerList");

            hintMessage[0]                          = hitMsg + ".";
            hintMessage[1]                          = hitMsg + "..";
            hintMessage[2]                          = hitMsg + "...";
            hintMessage[3]                          = hitMsg + "....";
        }
    }

    protected override void Update()
    {
        base.Update();
        deltaTime = Time.realtimeSinceStartup - timeAtLastFrame;
        timeAtLastFrame = Time.realtimeSinceStartup;
        timer -= deltaTime;

        // Timer is reset to exactly interval, not increased by it. A long frame therefore delays
        // the next change and does not cause catch-up changes.
        if (timer < 0)
        {
            timer                                       = interval;

            txtHintMessage.text                         = hintMessage[index];
            index++;

            // Keeps index within the four strings. Because index is never reset on open, the cycle
            // resumes mid-way after a reopen.
            if (index >= hintMessage.Length)
                index                                   = 0;
        }
    }
}
