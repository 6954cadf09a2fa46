/*
 * While the static isOpen flag is set, lists every GameStage value as a toggle with the current
 * stage ticked, and loads a stage through StageMgr when an unticked one is clicked. Further
 * buttons reload the last chosen stage once or five times. lastEnterStage links the toggles to
 * those buttons.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 副本关卡调试工具
/// </summary>
public class DebugStage : MonoBehaviour
{
    public static bool isOpen;
    /// <summary>
    /// Initialised from StageMgr's current scene when the component is created, so the Enter
    /// buttons target that stage until another one is picked.
    /// </summary>
    private GameStage lastEnterStage = Singleton<StageMgr>.Instance.GameScene;

    static DebugStage()
    {
    }

    public void OnGUI()
    {
        if (!isOpen)
        {
            return;
        }
        Show_Open();
    }

    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 10;
        int interval_x = 100;
        int interval_y = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Close"))
        {
            isOpen = false;
        }
        posY += interval_y;

        foreach(int val in Enum.GetValues(typeof(GameStage)))
        {
            string strGameStage = Enum.GetName(typeof(GameStage), val);
            bool isTogle = strGameStage.Equals(Singleton<StageMgr>.Instance.GameScene.ToString());

            posY += interval_y;
            if(GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), isTogle, strGameStage))
            {
                // GUI.Toggle returns true both for a ticked toggle left alone and for an unticked
                // one just clicked. Checking the previous state keeps only the second case, so
                // clicking the current stage loads nothing.
                if(!isTogle)
                {
                    lastEnterStage = (GameStage)Enum.Parse(typeof(GameStage), strGameStage);
                    Singleton<StageMgr>.Instance.LoadStage(lastEnterStage, string.Empty);
                }
            }
        }

        posY += interval_y;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "Current:" + Singleton<StageMgr>.Instance.GameScene);

        posY += interval_y;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "LastEnter:" + lastEnterStage);

        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Enter:" + lastEnterStage))
        {
            Singleton<StageMgr>.Instance.LoadStage(lastEnterStage, string.Empty);
        }

        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Enter5Times"))
        {
            // Makes five LoadStage calls within one GUI pass, passing the extra null and false
            // arguments that the single Enter button does not pass.
            for(int i = 1; i <= 5; i++)
            {
                Singleton<StageMgr>.Instance.LoadStage(lastEnterStage, string.Empty, null, false);
            }
        } 
    }
}
