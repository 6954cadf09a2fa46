/*
 * Opens star soul windows from the keyboard for manual testing. F opens the luck draw window with
 * a new StarSoulLuckdrawBiz, G and D open the backpack and materials windows each with a new
 * StarSoulBiz, and C closes those two windows.
 */
using UnityEngine;

public class StarSoulTest : MonoBehaviour {

    void Update() {
        if (Input.GetKeyDown(KeyCode.F)) {
            StarSoulLuckdrawBiz luckDrawBiz = new StarSoulLuckdrawBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulLuckdrawWin",luckDrawBiz);
        }
        if (Input.GetKeyDown(KeyCode.G)) {
            StarSoulBiz starSoulBiz = new StarSoulBiz(113);
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulBackpackWin",starSoulBiz);
        }
        if(Input.GetKeyDown(KeyCode.D)) {
            StarSoulBiz starBiz = new StarSoulBiz(113);
            Singleton<UIWindowController>.Instance.OpenWindow("StarSoulMaterialsWin", starBiz);
        }
        if(Input.GetKeyDown(KeyCode.C)) {
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulMaterialsWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("StarSoulBackpackWin", true);
        }
    }
}
