/*
 * Plays the chat button effect on this object, but only while MainWin can be found.
 */
using UnityEngine;

public class ChatEffectCtrl : MonoBehaviour {
//聊天特效
	public void ChatBtnEffect()
    {
        MainWin mainWin = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
        if (mainWin != null)
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_Btn_Chat_01", 1, true, mainWin.winInfo.windowType, 0);
    }
}
