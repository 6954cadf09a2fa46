/*
 * Opens a rules window when its button is clicked. Rule id 102 opens BossInvadeRuleWin with a new
 * BossInvadeRuleBiz, and any other positive id opens the general rule window. Zero or negative ids
 * do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RuleTriggerButton : MonoBehaviour
{
    [SerializeField]
    private int m_RuleId;

    [SerializeField]
    private Button m_Button;

    public int ruleId => m_RuleId;

    public Button button => m_Button;

    private void OnEnable()
    {
        if (button != null)
        {
            // Added on each enable and cleared on each disable, so the handler is registered once
            // while the object is enabled.
            button.onClick.AddListener(OnClick);
        }
    }

    private void OnDisable()
    {
        if (button != null)
        {
            // Removes every listener on the button, including ones added elsewhere, not only
            // OnClick.
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnClick()
    {
        // Exceptions from opening a window are logged, not rethrown.
        try
        {
            if (ruleId > 0)
            {
                if (ruleId == 102)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeRuleWin", new BossInvadeRuleBiz(), null);
                }
                else
                {
                    GameMessage.OpenGeneralRuleWin(ruleId);
                }
            }
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }
}
