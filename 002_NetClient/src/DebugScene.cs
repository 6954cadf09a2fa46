/*
 * Draws a scene debug panel while the static isOpen flag is set. Buttons load a dungeon, a moving
 * test or a UGC test stage from a typed level id, and toggles switch effects, animation and
 * skill-range display. A second column edits the default player id and a white-box switch. The
 * settings are static properties backed by LocalSave under their own names, so values typed or
 * ticked here persist across restarts.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 场景相关的调试工具
/// </summary>
public class DebugScene : MonoBehaviour
{
    public static bool isOpen;
    /// <summary>
    /// Set to true by the EnterLevel button just before the dungeon loads; nothing in this class
    /// resets it.
    /// </summary>
    public static bool isTestEnter;
    public static bool isEnterNextStage;

    static DebugScene()
    {
    }

    #region Get/Set Property
    /// <summary>
    /// 输入ID切换角色
    /// </summary>
    /// <value>The default player identifier.</value>
    public static string DefaultPlayerId
    {
        get { return LocalSave.GetString("DefaultPlayerId"); }
        set { LocalSave.SetString("DefaultPlayerId", value); }
    }

    /// <summary>
    /// 输入ID直接进入关卡（地下城）
    /// </summary>
    /// <value>The level identifier.</value>
    public static string LevelId
    {
        get { return LocalSave.GetString("LevelId"); }
        set { LocalSave.SetString("LevelId", value); }
    }

    /// <summary>
    /// 强制场景的名称
    /// </summary>
    /// <value><c>True</c> if force name of the scene; otherwise, <c>False</c>.</value>
    public static bool ForceSceneName
    {
        get { return LocalSave.GetBool("ForceSceneName"); }
        set { LocalSave.SetBool("ForceSceneName", value); }
    }

    /// <summary>
    /// 强制设置场景名称
    /// </summary>
    /// <value>The name of the use scene.</value>
    public static string UseSceneName
    {
        get { return LocalSave.GetString("UseSceneName"); }
        set { LocalSave.SetString("UseSceneName", value); }
    }

    /// <summary>
    /// 强制种族名称
    /// </summary>
    /// <value><c>True</c> if force name of the race; otherwise, <c>False</c>.</value>
    public static bool ForceRaceName
    {
        get { return LocalSave.GetBool("ForceRaceName"); }
        set { LocalSave.SetBool("ForceRaceName", value); }
    }

    /// <summary>
    /// 强制设置种族名称
    /// </summary>
    /// <value>The name of the use race.</value>
    public static string UseRaceName
    {
        get { return LocalSave.GetString("UseRaceName"); }
        set { LocalSave.SetString("UseRaceName", value); }
    }

    /// <summary>
    /// 关闭场景特效显示
    /// </summary>
    /// <value><c>True</c> if stop effect; otherwise, <c>False</c>.</value>
    public static bool StopEffect
    {
        get { return LocalSave.GetBool("StopEffect"); }
        set { LocalSave.SetBool("StopEffect", value); }
    }

    /// <summary>
    /// 停止场景特效播放
    /// </summary>
    /// <value><c>True</c> if stop anima; otherwise, <c>False</c>.</value>
    public static bool StopAnima
    {
        get { return LocalSave.GetBool("StopAnima"); }
        set { LocalSave.SetBool("StopAnima", value); }
    }

    /// <summary>
    /// 显示技能范围
    /// </summary>
    /// <value><c>True</c> if show skill range; otherwise, <c>False</c>.</value>
    public static bool ShowSkillRange
    {
        get { return LocalSave.GetBool("ShowSkillRange"); }
        set { LocalSave.SetBool("ShowSkillRange", value); }
    }

    /// <summary>
    /// 相机上视角调节 0～1
    /// </summary>
    /// <value>The camera rot up.</value>
    public static float CameraRotUp
    {
        get { return LocalSave.GetFloat("CameraRotUp"); }
        set { LocalSave.SetFloat("CameraRotUp", value); }
    }

    /// <summary>
    /// 调整场景中心点Focus和摄像机的距离
    /// </summary>
    /// <value>The dest distance.</value>
    public static string DestDistance
    {
        get { return LocalSave.GetString("DestDistance"); }
        set 
        { 
            LocalSave.SetString("DestDistance", value);

            // The text is saved first. It is applied to the live camera only when
            // OrbitFollowCameraCtrl.Instance exists and the text is non-empty, and text that
            // float.Parse rejects throws after it has already been saved.
            if(OrbitFollowCameraCtrl.Instance != null && !string.IsNullOrEmpty(value))
            {
                OrbitFollowCameraCtrl.Instance.destDistance = float.Parse(value);
            }
        }
    }

    /// <summary>
    /// 白盒测试场景
    /// </summary>
    /// <value><c>True</c> if white box scene; otherwise, <c>False</c>.</value>
    public static bool WhiteBoxScene
    {
        get
        {
            // HasKey is checked first, so a key that has not been saved reads as false.
            return LocalSave.HasKey("WhiteBoxScene") && LocalSave.GetBool("WhiteBoxScene");
        }
        set { LocalSave.SetBool("WhiteBoxScene", value); }
    }
    #endregion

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
        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "EnterLevel"))
        {
            // isTestEnter is set before LevelId is parsed, so it stays true even when int.Parse
            // throws on an empty or non-numeric LevelId.
            isTestEnter = true;
            LoadLevel(int.Parse(LevelId));
        }
        posY += interval_y;

        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "MovingTest"))
        {
            // Uses the same LevelId text as EnterLevel, and int.Parse throws if that text is not
            // an integer.
            MovingTestStage.LoadMovingTest(int.Parse(LevelId));
        }
        posY += interval_y;

        GUI.Label(new Rect(posX, posY, interval_x + 10, interval_y), "LevelId:");
        // The field sits 40 pixels right of its label and writes straight into the persisted
        // LevelId, so each keystroke is saved.
        LevelId = GUI.TextField(new Rect(posX + 40, posY, interval_x, interval_y), LevelId);
        posY += interval_y;

        if (GUI.Button(new Rect(posX, posY,  interval_x,  interval_y), "UGCDemo"))
        {
            UGCModuleDungeon.LoadUGCTestStage();
        }
        posY += interval_y + 10;

        // These toggles are 15 pixels shorter than a row and spaced a row plus 10 pixels apart,
        // leaving visible gaps between them.
        StopEffect = GUI.Toggle(new Rect(posX, posY, interval_x + 10, interval_y - 15), StopEffect, "StopEffect");
        posY += interval_y + 10;
        StopAnima = GUI.Toggle(new Rect(posX, posY, interval_x + 10, interval_y - 15), StopAnima, "StopAnima");
        posY += interval_y + 10;
        ShowSkillRange = GUI.Toggle(new Rect(posX, posY, interval_x + 10, interval_y - 15), ShowSkillRange, "ShowSkillRange");

        // The second column is 300 pixels left of the first. The id field is at a fixed y of 40,
        // and the white-box toggle is four rows below it.
        posX = Screen.width - 450;
        posY = 10;

        GUI.Label(new Rect(posX, posY, 100, interval_y), "输入ID切换角色");
        posY = 40;
        GUI.Label(new Rect(posX - 40, posY, 40, interval_y), "主角ID");
        DefaultPlayerId = GUI.TextField(new Rect(posX, posY, interval_x, interval_y), DefaultPlayerId);
        posY += 4 * interval_y;
        WhiteBoxScene = GUI.Toggle(new Rect(posX - 40, posY, 80, interval_y), WhiteBoxScene, "白盒测试");
    }

    /// <summary>
    /// 加载关卡
    /// </summary>
    /// <param name="_sceneId">场景地图ID 在Level_DungeonTable</param>
    private void LoadLevel(int _sceneId)
    {
		// Forwards the id unchanged; the EnterLevel button is its only caller in this class.
		DungeonStage.LoadDungeon(_sceneId);
    }
}
