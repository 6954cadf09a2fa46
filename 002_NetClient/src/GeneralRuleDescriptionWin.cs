/*
 * Shows the rule text lines of the RefRule row picked by the static ruleId, in ten fixed slots
 * named Go_Rule1 to Go_Rule10. OnPreOpen fills the slots before each opening. Closing re-enables
 * operation on the HomeCameraMgr when a valid instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralRuleDescriptionWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Close;

    private RefRule refdata;

    /// <summary>
    /// Read in OnPreOpen, so callers must set it before opening the window. Being static, it keeps
    /// its last value between openings.
    /// </summary>
    public static int ruleId = 101;

    /// <summary>
    /// Fixed capacity: a row with more than ten RuleKey entries shows only its first ten.
    /// </summary>
    GameObject[] Go_RuleList = new GameObject[10];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_RuleDescription/Btn_Close");

        for (int i = 0; i < Go_RuleList.Length; i++)
        {
            Go_RuleList[i] = transform.Find(string.Format("Go_RuleDescription/Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule{0}", i + 1)).gameObject;
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        refdata = RefRule.GetRefData(ruleId);

        if (refdata != null)
        {
            for (int i = 0; i < Go_RuleList.Length; i++)
            {
                if (i < refdata.RuleKey.Count)
                {
                    Go_RuleList[i].SetActive(true);

                    // Each line is treated as a format string filled with one RefGeneral int,
                    // defaulting to 0. This happens only when RuleGetKey pairs one-to-one with
                    // RuleKey; a count mismatch shows every line unformatted.
                    if (refdata.RuleGetKey != null && refdata.RuleGetKey.Count == refdata.RuleKey.Count)
                    {
                        UGUITool.GetChildControl<Text>(Go_RuleList[i], "Txt_Rule").text = string.Format(GameMessage.GetLang(refdata.RuleKey[i]), RefGeneral.GetIntValue(refdata.RuleGetKey[i], 0));
                    }
                    else
                    {
                        UGUITool.GetChildControl<Text>(Go_RuleList[i], "Txt_Rule").text = GameMessage.GetLang(refdata.RuleKey[i]);
                    }
                }
                else
                {
                    Go_RuleList[i].SetActive(false);
                }
            }
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Close.onClick.AddListener(Btn_Close_OnClick);

    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Close.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }
    }

    /// <summary>
    /// Closes and reports the escape press as handled only when the window is fully opened;
    /// otherwise it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

            return true;
        }
        return false;
    }

    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

}
