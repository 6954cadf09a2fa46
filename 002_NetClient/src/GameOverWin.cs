/*
 * Game-over window with one confirm button, which switches the battle mode to multiplayer, closes
 * this window and opens the level select window.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverWin : UIBaseWindow {
    Button GiveupClose;
	protected override void OnInitGUI()
	{
        GiveupClose = transform.Find("Btn_GameoverSure").GetComponent<Button>();
        GiveupClose.onClick.AddListener(GiveupClose_OnClick);
    }
    void GiveupClose_OnClick()
    {

        GeneralDefine.battleMode = BattleMode.MultiPlayer;
        Singleton<UIWindowController>.Instance.CloseWindow("GameOverWin");
        Singleton<UIWindowController>.Instance.OpenWindow("LevelSelectWin");
    }
}
