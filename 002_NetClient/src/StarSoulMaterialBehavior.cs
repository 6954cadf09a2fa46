/////////////////////////////////////////////////////
/// 引用UI组件的类在UIView中实例化，例如UIButton、UIText
/// 使用其他C#类的在Biz中实例化，例如EntityModel、EntityBehavior
/////////////////////////////////////////////////////
using UnityEngine;
using UnityEngine.UI;

public class StarSoulMaterialBehavior : MonoBehaviour
{
    [SerializeField]
    private StarSoulBehavior m_StarSoulBehavior;
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Image m_SelectedSign;
	[SerializeField]
	private Text  m_TextLevel;
	
    public StarSoulBehavior starSoulBehavior
    {
        get
        {
            return m_StarSoulBehavior;
        }
    }

    public Button button
    {
        get
        {
            return m_Button;
        }
    }

    public Image selectedSign
    {
        get
        {
            return m_SelectedSign;
        }
    }

    public Text txtLevel
    {
        get
        {
            return m_TextLevel;
        }
    }

    private int instanceId;
    private StarSoulBiz biz;

    /// <summary>
    /// Rebinds this slot to an instance id; listeners are cleared first because pooled slots are
    /// re-initialized and would otherwise stack click handlers.
    /// </summary>
    public void Init(int _instanceId, StarSoulBiz _biz)
    {
        instanceId = _instanceId;
        biz = _biz;

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnButtonClick);
        }

        StarSoul starSoul;
        // If the biz has no star soul for the id, the icon and level text keep their previous
        // values.
        if (starSoulBehavior != null && biz != null && biz.TryGetStarSoul(instanceId, out starSoul))
        {
            DrawStarSoul(starSoul);
        }
        if (selectedSign != null)
        {
            // The mark follows the biz's current material selection, so it stays correct after the
            // slot is recycled.
            selectedSign.gameObject.SetActive (biz.IsSelectedMaterials(instanceId));
        }
    }

    /// <summary>
    /// Dispose only detaches the click listeners.
    /// </summary>
    public void Dispose()
    {
        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Toggles the instance in the biz's upgrade material selection; the mark changes only when the
    /// add or remove succeeds, so a refused add leaves it hidden.
    /// </summary>
    private void OnButtonClick()
    {
        if (biz.IsSelectedMaterials(instanceId))
        {
            if (biz.RemoveUpgradeMaterial(instanceId))
            {
                selectedSign.gameObject.SetActive(false);
            }
        }
        else
        {
            if (biz.AddUpgradeMaterial(instanceId))
            {
                selectedSign.gameObject.SetActive(true);
            }
        }
    }

    private void DrawStarSoul(StarSoul _starSoul)
    {
        starSoulBehavior.Init(_starSoul.itemId);
        // The level is shown with a leading plus, e.g. level 3 displays as +3.
        txtLevel.text = StringUtil.StringBuild("+", _starSoul.level);
    }
}
