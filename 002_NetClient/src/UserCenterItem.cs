/*
 * Button row in the user center window. Awake finds the button and label and hooks the click; init
 * stores the row index and label text; a click passes that index to ThirdPlatformManager's
 * user-center handler and closes UserCenterWin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserCenterItem : MonoBehaviour
{
    private Button btn_GoTo;
    private Text text_msg;

    private int ClickIndex;
    void Awake()
    {
        btn_GoTo = UGUITool.GetChildControl<Button>(this.gameObject, "Img_Btn");
        text_msg = UGUITool.GetChildControl<Text>(this.gameObject, "Text");
        btn_GoTo.onClick.AddListener(onGoToClick);
    }
    public void init(int index, String BtnMSG)
    {
        ClickIndex = index;
        text_msg.text = BtnMSG;
    }
    void OnDestroy()
    {
        btn_GoTo.onClick.RemoveAllListeners();
    }
    void onGoToClick()
    {
        UGUITool.IgnoreRaycast(btn_GoTo.gameObject, 0.5f);
        Singleton<ThirdPlatformManager>.Instance.processSDKUserCenterForIndex(ClickIndex);
        Singleton<UIWindowController>.Instance.CloseWindow("UserCenterWin");
    }
}
