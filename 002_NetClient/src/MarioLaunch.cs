/*
 * On Awake, sets up the UI overlay root and first screen, then instantiates and renames the debug,
 * sound, base and HaleTest prefabs from Resources, and finally sets isInited. When MJDebug is
 * open, OnGUI shows a plot id field and a button that starts that plot on the current dungeon
 * stage.
 */
using System;
using UnityEngine;


public class MarioLaunch : MonoBehaviour
{
    public static bool isInited = false;
    /// <summary>
    /// Default text for the plot id field.
    /// </summary>
    private string PlotId = "1";

    void Awake()
    {
        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " Launch Awake Begin ......");

        UGUITool.CreateUIRootOverLay();
        FirstScreen.OpenFirstScreen();

        #region Mario测试
        //初始化调试器 (GameDebug)
        GameObject gameDebug;
        string gameDebugName = "GameDebug";
        gameDebug = Instantiate(Resources.Load("Game/" + gameDebugName)) as GameObject;
        gameDebug.name = gameDebugName;

        //初始化SoundManager(GameSound)
        GameObject gameSound;
        string gameSoundName = "GameSound";
        gameSound = Instantiate(Resources.Load("Game/" + gameSoundName)) as GameObject;
        gameSound.name = gameSoundName;

        //初始化GameBase外的根Obj(GameBase)
        GameObject gameBase;
        string gameBaseName = "GameBase";
        gameBase = Instantiate(Resources.Load("Game/" + gameBaseName)) as GameObject;
        gameBase.name = gameBaseName;

        GameObject hale;
        string haleName = "HaleTest";
        hale = Instantiate(Resources.Load<UnityEngine.Object>("Test/HaleTest")) as GameObject;
        hale.name = haleName;
        #endregion

        // isInited becomes true only after all four prefabs have been instantiated.
        isInited = true;

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + " Launch Awake End !!!");
    }



    void OnGUI()
    {
        if (!MJDebug.isOpen)
        {
            return;
        }

        int top = 110;
        // The field is drawn below the button, and its edited text is kept in PlotId from frame to
        // frame.
        PlotId = GUI.TextField(new Rect(400, top, 100, 30), PlotId);

        top = 50;

        if (GUI.Button(new Rect(400, top, 100, 30), "StagePlot"))
        {
            int idNum = 888;
            // The initial 888 is always overwritten by TryParse. Text that is not an integer
            // starts no plot.
            if (int.TryParse(PlotId, out idNum))
            {
                DungeonMgr.Instance.GetCurrentDungeonStage().PlotController.StartPlot(idNum);
            }
        }
    }
}
