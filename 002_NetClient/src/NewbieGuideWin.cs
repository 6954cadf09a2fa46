using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导提示界面
/// The guide's text prompt, opened by name with a NoviceGuideBiz (the novice stage's and the
/// campaign's hints, e.g. SinglePlayerDungeonStage's "$NoviceMove") or a UGCGuideBiz (the UGC
/// battles' hints, whose dialog sits at the biz's offset). Its prefab is Win_NewbieGuide, the one
/// FuncGuideMessageBox also uses: the dialog Go_NewbieGuide holding Go_Guide/Txt_Content.
/// </summary>
public class NewbieGuideWin : UIBaseWindow
{
    private RectTransform rectDialog;
    private Text txtContent;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        rectDialog = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_NewbieGuide");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_NewbieGuide/Go_Guide/Txt_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The callers have already looked the text up with GameMessage.GetLang.
        NoviceGuideBiz _noviceBiz = windowBiz as NoviceGuideBiz;
        UGCGuideBiz _ugcBiz = windowBiz as UGCGuideBiz;
        if (_noviceBiz != null)
        {
            txtContent.text = _noviceBiz.content;
        }
        else if (_ugcBiz != null)
        {
            rectDialog.anchoredPosition = _ugcBiz.offset;
            txtContent.text = _ugcBiz.content;
        }
    }
}
