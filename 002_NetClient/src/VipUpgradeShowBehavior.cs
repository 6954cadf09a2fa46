/*
 * Drives a VIP level-up display. Begin hides the info panel, shows the upgrade panel, fills its
 * "new" icon and number from the current VIP level, and restarts the Show animation. OnShowEnd
 * later copies that level's icon, number and localized name into the info panel and swaps the
 * panels back. Both methods read the level from CharacterMgr at call time, and both log any
 * exception through CatDebugger instead of throwing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VipUpgradeShowBehavior : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;
    public Animator animator { get { return m_Animator; } }
    [SerializeField]
    private GameObject m_VipInfoPanel;
    public GameObject vipInfoPanel { get { return m_VipInfoPanel; } }
    [SerializeField]
    private GameObject m_VipShowPanel;
    public GameObject vipShowPanel { get { return m_VipShowPanel; } }
    [SerializeField]
    Image m_VipIcon;
    public Image vipIcon { get { return m_VipIcon; } }
    [SerializeField]
    Image m_VipNum;
    public Image vipNum { get { return m_VipNum; } }
    [SerializeField]
    Text m_vipName;
    public Text vipName { get { return m_vipName; } }
    [SerializeField]
    Image m_VipNewIcon;
    public Image vipNewIcon { get { return m_VipNewIcon; } }
    [SerializeField]
    Image m_VipNewNum;
    public Image vipNewNum { get { return m_VipNewNum; } }

    public void Begin()
    {
        try
        {
            vipInfoPanel.SetActive(false);
            vipShowPanel.SetActive(true);

            // The level is read when Begin runs, so it must already hold the new value for the
            // upgrade panel to show it.
            int vipLv = Singleton<CharacterMgr>.Instance.VipLevel.Value;

            RefVip _vipInfo = RefVip.GetRefData(vipLv);
            RefIcon.SetSprite(vipNewIcon, _vipInfo.vipIcon);
            RefIcon.SetSprite(vipNewNum, _vipInfo.vipLevelKey);

            // Layer 0 at normalized time 0 restarts the clip from its first frame, even if it is
            // already playing.
            animator.Play("Show", 0, 0);
        }
        catch (Exception ex)
        {
            CatDebugger.Log(ex);
        }
    }

    //升级动画播放完成时回调，刷新vip信息后隐藏升级展示面板
    public void OnShowEnd()
    {
        try
        {
            RefVip _vipInfo = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
            RefIcon.SetSprite(vipIcon, _vipInfo.vipIcon);
            RefIcon.SetSprite(vipNum, _vipInfo.vipLevelKey);
            vipName.text = GameMessage.GetLang(_vipInfo.vipName);
        }
        catch (Exception ex)
        {
            CatDebugger.Log(ex);
        }
        finally
        {
            // In the finally block, so the panels swap back even when the level data or sprite
            // lookup throws.
            vipShowPanel.SetActive(false);
            vipInfoPanel.SetActive(true);
        }
    }
}
