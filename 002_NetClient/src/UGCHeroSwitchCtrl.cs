/*
 * Overlays a switch cooldown on up to three hero slots, the children Go_UGCCountDown_1 to _3.
 * Initialize pairs slot i with the i-th hero id from the biz and hides every slot. Each frame,
 * Update shows the mask and whole seconds for a hero whose switch cooldown is positive and hides
 * the slot otherwise. A hero-death message hides that hero's slot and drops it from the map.
 * UnInitialize or OnDestroy clears the map and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGCHeroSwitchCtrl : MonoBehaviour
{
    private GameObject[] m_Root = new GameObject[3];
    private Image[] m_ImgMask = new Image[3];
    private Text[] m_TxtCd = new Text[3];

    private Dictionary<int, SwitchUI> m_SwitchUIDict;

    private UGCBattleWinBiz m_WinBiz;

    public void Initialize(UGCBattleWinBiz biz)
    {
        m_WinBiz = biz;
        m_SwitchUIDict = new Dictionary<int, SwitchUI>();

        for (int i = 0; i < 3; ++i)
        {
            SwitchUI ui;
            // Slots beyond the hero list get id -1, and ContainsKey keeps only the first slot per
            // id; a list [7] stores 7 and -1, while the third slot is hidden once and never
            // updated.
            if (i >= m_WinBiz.GetHeroList().Count)
            {
                ui = new SwitchUI(-1);
            }
            else
            {
                ui = new SwitchUI(m_WinBiz.GetHeroList()[i]);
            }
            ui.m_Root = transform.Find("Go_UGCCountDown_" + (i + 1)).gameObject;
            ui.m_ImgMask = UGUITool.GetChildControl<Image>(ui.m_Root, "Img_Mask");
            ui.m_TxtCd = UGUITool.GetChildControl<Text>(ui.m_Root, "Txt_CountDown");

            if (!m_SwitchUIDict.ContainsKey(ui.heroId))
            {
                m_SwitchUIDict.Add(ui.heroId, ui);
            }

            ui.Hide();
        }

        MsgSender.RegisterMsg(SendType.E_UGCAttackHeroDead, OnActorDead);
    }

    private void OnActorDead(params object[] actorId)
    {
        int heroId = (int)actorId[0];

        m_SwitchUIDict[heroId].Hide();
        m_SwitchUIDict.Remove(heroId);

    }

    private void Update()
    {
        int heroId;
        int heroCounts = m_WinBiz.GetHeroList().Count;
        // Every listed hero needs an entry in m_SwitchUIDict; a hero past the third slot, or one
        // removed by OnActorDead, makes the indexer throw KeyNotFoundException.
        for (int i = 0; i < heroCounts; ++i)
        {
            heroId = m_WinBiz.GetHeroList()[i];
            if (m_WinBiz.GetHeroSwitchCD(heroId) > 0f)
            {
                m_SwitchUIDict[heroId].Show();
                m_SwitchUIDict[heroId].SetCD((int)m_WinBiz.GetHeroSwitchCD(heroId));
            }
            else
            {
                m_SwitchUIDict[heroId].Hide();
            }
        }
    }

    protected class SwitchUI
    {
        public int heroId;
        public GameObject m_Root;
        public Image m_ImgMask;
        public Text m_TxtCd;

        public SwitchUI(int id)
        {
            heroId = id;
        }

        public void Show()
        {
            m_ImgMask.rectTransform.localScale = Vector3.one;
            m_TxtCd.rectTransform.localScale = Vector3.one;
        }

        public void SetCD(int time)
        {
            m_TxtCd.text = time.ToString();
        }

        public void Hide()
        {
            m_ImgMask.rectTransform.localScale = Vector3.zero;
            m_TxtCd.rectTransform.localScale = Vector3.zero;
        }
    }

    void OnDestroy()
    {
        m_SwitchUIDict.Clear();
        MsgSender.UnregisterMsg(SendType.E_UGCAttackHeroDead, OnActorDead);

    }

    public void UnInitialize()
    {
        m_SwitchUIDict.Clear();
        MsgSender.UnregisterMsg(SendType.E_UGCAttackHeroDead, OnActorDead);

    }

}
