/*
 * A menu entry for one boss. Setting bossId looks up the boss raid row at level 1, then that row's
 * actor, and shows the localized actor name; any lookup failure is logged and the name text is
 * left unchanged. AddListener replaces the button's handlers with one that reports the current
 * bossId.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BossChallengeBossMenuItem : MonoBehaviour {

    [SerializeField]
    private Text m_BossName;

    [SerializeField]
    private Button m_Button;

    private int m_BossId;

    public Text txtName { get { return this.m_BossName; } }
    public Button button { get { return this.m_Button; } }

    public int bossId
    {
        get { return this.m_BossId; }
        set 
        {
            m_BossId = value;

            try
            {
                RefbossRaid _ref = RefbossRaid.GetRefData(m_BossId, 1);
                RefActor _actorRef = RefActor.GetRefData(_ref.actorId);
                txtName.text = GameMessage.GetLang(_actorRef.Name);
            }
            catch (Exception e)
            {
                CatDebugger.Log(e);
            }
        }
    }

    public void AddListener(Action<int> _action)
    {
        if (button)
        {
            button.onClick.RemoveAllListeners();
            // The lambda reads bossId at click time, so a later change of bossId is what gets
            // reported.
            button.onClick.AddListener(() => 
            {
                if (_action != null) { _action(this.bossId); };
            });
        }
    }

    public void RemoveAllListeners()
    {
        if (button)
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
