/*
 * Drives one entry in the play mode list. Init looks up the mode's reference data, shows its
 * localized name and asks PlayModeSelectionBiz whether the mode is unlocked. Unlocked entries show
 * the red point state from the biz. Locked entries show the lock mask and the required team level
 * and never show a red point. A click always hands the mode type to the biz, which checks the lock
 * again itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayModeControl : MonoBehaviour {

    private Text txtName;
    private Text txtUnLockCondition;

    private Image imgRedPoint;
    private Image imgLockMask;
    private Image imgLock;
    private Button button;

    private PlayModeSelectionBiz biz;
    private RefGamePlay gamePlayInfo;

    void Awake()
    {
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtUnLockCondition = UGUITool.GetChildControl<Text>(gameObject, "Txt_LockCondition");

        imgRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Img_RedPoint");
        imgLock = UGUITool.GetChildControl<Image>(gameObject, "Img_Lock");
        imgLockMask = UGUITool.GetChildControl<Image>(gameObject, "Img_LockMask");

        button = GetComponent<Button>();
    }

    public void Init(int _gamePlayId,PlayModeSelectionBiz _biz)
    {
        biz = _biz;
        
        gamePlayInfo = RefGamePlay.GetRefData(_gamePlayId);

        DrawBaseInfo(GameMessage.GetLang(gamePlayInfo.gamePlayName),string.Empty);

        //检查玩法解锁
        bool canUnLock = biz.CheckUnLock(gamePlayInfo.type);
        SwitchUnLock(canUnLock);
        if (canUnLock)
        {
            SwitchRedPoint(biz.CheckRedPoint(gamePlayInfo.type));
        }
        else 
        {
            //解锁描述和显示开关
            DrawUnLockInfo(biz.GetUnLockLevel(gamePlayInfo.type));
            SwitchRedPoint(false);
        }
        //添加事件
        button.onClick.RemoveAllListeners();
        // Init can run on every open of the window for the same entry, so the old listeners are
        // removed just before this to keep exactly one click handler.
        button.onClick.AddListener(Button_OnClick);
    }

    void DrawBaseInfo(string _name,string _icon)
    {
        txtName.text = _name;
    }

    void DrawUnLockInfo(int _teamLevel)
    {
        txtUnLockCondition.text = GameMessage.GetLang("FunctionOpenLevelLimit", _teamLevel);
    }

    /// <summary>
    /// The unlock condition text is visible only while the mode is locked, so the text set by
    /// DrawUnLockInfo is hidden for unlocked modes.
    /// </summary>
    void SwitchUnLock(bool _unLock)
    {
        imgLockMask.gameObject.SetActive(!_unLock);
        imgLock.gameObject.SetActive(!_unLock);
        txtUnLockCondition.gameObject.SetActive(!_unLock);
    }

    void SwitchRedPoint(bool _true)
    {
        imgRedPoint.gameObject.SetActive(_true);
    }

    void Button_OnClick()
    {
        //打开具体玩法
        biz.OpenPlayMode(gamePlayInfo.type);
        
    }


	
	
}
