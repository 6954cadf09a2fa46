/*
 * Drives one star soul slot in a backpack list. Init stores an instance id and a StarSoulBiz,
 * wires the button to ask the biz to select that id, and subscribes to the biz's selection and
 * upgrade events. Those events make the slot redraw its item and level text, and show its selected
 * sign only when the selected id is its own. Dispose undoes the button and event wiring, so it
 * must run before the slot is reused or destroyed, or the biz keeps calling it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星魂背包显示行为
/// </summary>
public class StarSoulBackpackBehavior : MonoBehaviour
{
    //=========================================================
    // 私有字段
    [SerializeField]
    private StarSoulBehavior m_StarSoulBehavior;

    [SerializeField]
    private Button m_Button;

    [SerializeField]
    private Image m_SelectedSign;

    [SerializeField]
    private Text m_TextLevel;

    int instanceId;
    StarSoulBiz biz;

    public StarSoulBehavior starSoulBehavior
    {
        get
        {
            return m_StarSoulBehavior;
        }
    }
    public Button button { get { return m_Button; } }
    public Image selectedSign { get { return m_SelectedSign; } }
    public Text txtLevel { get { return m_TextLevel; } }

    public void Init(int _instanceId, StarSoulBiz _biz)
    {
        this.instanceId = _instanceId;
        this.biz = _biz;

        if (this.button != null)
        {
            // Removing before adding means that calling Init again on the same component never
            // stacks duplicate click or event handlers.
            this.button.onClick.RemoveAllListeners();
            this.button.onClick.AddListener(OnButtonClick);
        }

        if (this.biz != null)
        {
            this.biz.selectedStarSoulItemEevent -= this.OnBackpackStarSoulSelected;
            this.biz.selectedStarSoulItemEevent += this.OnBackpackStarSoulSelected;

            this.biz.upgradeStarSoulEvent -= this.OnStarSoulUpgrade;
            this.biz.upgradeStarSoulEvent += this.OnStarSoulUpgrade;
        }

        StarSoul starSoul;
        if (this.starSoulBehavior != null && this.biz != null && this.biz.TryGetStarSoul(this.instanceId, out starSoul))
        {
            DrawStarSoul(starSoul);
        }

        // A slot always starts unselected and lights up only after the biz raises a selection
        // event naming its id.
        this.selectedSign.gameObject.SetActive(false);
    }

    public void Dispose()
    {
        if (this.button != null)
        {
            this.button.onClick.RemoveAllListeners();
        }

        if (this.biz != null)
        {
            this.biz.selectedStarSoulItemEevent -= this.OnBackpackStarSoulSelected;
            this.biz.upgradeStarSoulEvent -= this.OnStarSoulUpgrade;
        }
    }

    private void OnButtonClick()
    {
        this.biz.SelectBackpackStarSoul(this.instanceId);
    }

    private void OnBackpackStarSoulSelected(int _instanceId)
    {
        // Every subscribed slot receives every selection broadcast and compares ids, so the
        // matching slot shows its sign and all the others hide theirs.
        this.selectedSign.gameObject.SetActive(_instanceId == this.instanceId);
    }

    private void OnStarSoulUpgrade(int _instanceId)
    {
        StarSoul starSoul;
        // The id carried by the event is ignored: each subscribed slot re-reads its own star soul,
        // so any upgrade redraws every slot.
        if (this.biz.TryGetStarSoul(this.instanceId, out starSoul))
        {
            DrawStarSoul(starSoul);
        }
    }

    private void DrawStarSoul(StarSoul _starSoul)
    {
        this.starSoulBehavior.Init(_starSoul.itemId);

        // The level is shown with a leading plus sign, for example level 3 shows as "+3".
        this.txtLevel.text = StringUtil.StringBuild("+", _starSoul.level);
    }
}
