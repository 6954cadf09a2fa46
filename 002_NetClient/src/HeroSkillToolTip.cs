using UnityEngine;
using UnityEngine.UI;
using System;

public class HeroSkillToolTip : MonoBehaviour {

    private int m_ActorId = 0;
    private int m_SkillId = 0;
    private int m_Level = 1;

    [SerializeField]
    private ImageAction m_Trigger = null;
    [SerializeField]
    private Image m_Icon = null;
    [SerializeField]
    private GameObject m_ContentPanel = null;
    [SerializeField]
    private Text m_Content = null;


    public int actorId { get { return m_ActorId;} set { m_ActorId = value;} }
    public int skillId { get { return m_SkillId;} set { m_SkillId = value; ShowSkillIcon(); } }
    public int level { get { return m_Level; } set { m_Level = value; } }

    public ImageAction trigger { get { return m_Trigger; } }
    public Image icon { get { return m_Icon; } }
    public GameObject contentPanel { get { return m_ContentPanel; } }
    public Text content { get { return m_Content; } }

    private void OnEnable()
    {
        HideSkillDescription();
        // Hiding first makes the panel start closed each time the tooltip is enabled. The press
        // shows the description and the release hides it.
        trigger.SetPressEvent(0f, ShowSkillDescription, HideSkillDescription);
    }

    private void OnDisable()
    {
        trigger.RemovePressEvent();
    }

    private void ShowSkillIcon()
    {
        if (skillId > 0)
        {
            RefSkill refSkill = RefSkill.GetRefData(skillId);
            RefIcon.SetSprite(icon, refSkill.Icon);
        }
    }

    private void ShowSkillDescription()
    {
        if (contentPanel == null)
        {
            return;
        }

        contentPanel.SetActive(true);

        // A failed description build is logged, and the panel stays open with its previous text.
        try
        {
            if (content != null && actorId > 0 && skillId > 0)
            {
                content.text = HeroSkillTrainBiz.MakeSkillDescription(actorId, skillId, level);
            }
        }
        catch (Exception ex)
        {
            CatDebugger.Log(ex);
        }
    }

    private void HideSkillDescription()
    {
        if (contentPanel == null)
        {
            return;
        }

        contentPanel.SetActive(false);

    }
}
