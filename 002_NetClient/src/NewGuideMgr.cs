using UnityEngine;

/// <summary>
/// 新指引管理
/// The running step of a function guide: the control it points at, which is marked with a
/// GuideMaskCtrl while the step runs (so lists and popups leave it in place), and the castle grid a
/// trap guide allows. A stage change clears both.
/// </summary>
public class NewGuideMgr : Singleton<NewGuideMgr>
{
    private int ugcTrapID = -1;
    private GameObject targetGo;

    /// <summary>
    /// The castle grid index a trap guide step lets the player tap; -1 when no such step runs.
    /// </summary>
    public int UgcTrapID
    {
        get { return ugcTrapID; }
    }

    /// <summary>
    /// The guide's callers switch its response to new triggers off while a guide prompt is up and on
    /// again when it closes; nothing in the client asks for it, so nothing is kept.
    /// </summary>
    public void RespondSwitch(bool _respond)
    {
    }

    /// <summary>
    /// A guide prompt opened: its target is marked. A UI target is the control at CtrlPath in the
    /// window WindowName; a trap target is the grid index written in CtrlPath.
    /// </summary>
    public void StartGuideStep(GuideInfo _info, GameObject _box)
    {
        ClearTarget();
        ugcTrapID = -1;
        switch (_info.ClickTargetType)
        {
            case NewGuideClickType.UgcTrap:
                if (!int.TryParse(_info.CtrlPath, out ugcTrapID))
                {
                    CatDebugger.LogError(string.Format("NewGuideMgr: trap guide grid '{0}' is not a number", _info.CtrlPath));
                    ugcTrapID = -1;
                }
                break;
            case NewGuideClickType.UI:
            case NewGuideClickType.ExplainUI:
            case NewGuideClickType.ThreeDUI:
                GameObject winGo = Singleton<UIWindowController>.Instance.GetWindowGameObject(_info.WindowName);
                if (winGo == null || string.IsNullOrEmpty(_info.CtrlPath))
                {
                    break;
                }
                Transform target = winGo.transform.Find(_info.CtrlPath);
                if (target == null)
                {
                    CatDebugger.LogError(string.Format("NewGuideMgr: no control {0} in {1}", _info.CtrlPath, _info.WindowName));
                    break;
                }
                targetGo = target.gameObject;
                UGUITool.AddMissingComponent<GuideMaskCtrl>(targetGo);
                break;
        }
    }

    /// <summary>
    /// The guide prompt closed: its target is no longer marked.
    /// </summary>
    public void StopGuideStep(GuideInfo _info)
    {
        ClearTarget();
        if (_info.ClickTargetType == NewGuideClickType.UgcTrap)
        {
            ugcTrapID = -1;
        }
    }

    /// <summary>
    /// The stage is left: no step runs any more.
    /// </summary>
    public void UnInt()
    {
        ClearTarget();
        ugcTrapID = -1;
    }

    private void ClearTarget()
    {
        if (targetGo != null)
        {
            GuideMaskCtrl mask = targetGo.GetComponent<GuideMaskCtrl>();
            if (mask != null)
            {
                Object.Destroy(mask);
            }
        }
        targetGo = null;
    }
}
