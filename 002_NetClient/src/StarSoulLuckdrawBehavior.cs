/////////////////////////////////////////////////////
/// 引用UI组件的类在UIView中实例化，例如UIButton、UIText
/// 使用其他C#类的在Biz中实例化，例如EntityModel、EntityBehavior
/////////////////////////////////////////////////////
using UnityEngine;
using UnityEngine.UI;

public class StarSoulLuckdrawBehavior : StarSoulBehavior
{ 
	/// <summary>
	/// Set in the Inspector; effectTrigger exposes it read-only, adding an effect trigger to the
	/// inherited star soul display.
	/// </summary>
	[SerializeField]
    private UIEffectTrigger m_EffectTrigger;

    public UIEffectTrigger effectTrigger
    {
        get
        {
            return m_EffectTrigger;
        }
    }
}
