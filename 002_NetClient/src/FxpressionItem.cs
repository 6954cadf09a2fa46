/*
 * Makes a button write its stored face ID into the chat window's CurFaceID when clicked; Initinfo
 * must set biz before the first click.
 */
using UnityEngine;
using UnityEngine.UI;

public class FxpressionItem : MonoBehaviour {

    Button Btn_Face;
    int FaceID;

    ChatWinBiz biz;
    void Awake()
    {
        // Expects a Button component on this same object.
        Btn_Face = transform.GetComponent<Button>();
        Btn_Face.onClick.AddListener(BtnFaceOn_Click);
    }
    void OnDestroy()
    {
        Btn_Face.onClick.RemoveAllListeners();
    }

    public void Initinfo(ChatWinBiz _biz)
    {
        biz = _biz;
    }
    public void SetFaceID(int _faceID)
    {
        FaceID = _faceID;
    }
    void BtnFaceOn_Click()
    {
        biz.CurFaceID = FaceID;
    }
}
