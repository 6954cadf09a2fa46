/*
 * Drives one talent node in the hero attribute window. Init looks up its child objects and hides
 * the selection and effect text. It then builds the bonus description from the star-level row.
 * SetWelkinActive toggles the Btn_Welkin child, and WelkinTip plays a glow on Btn_Empty.
 */
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;

public class Go_WelkinItem : MonoBehaviour
{
    private GameObject Btn_Welkin;
    private GameObject Go_Effect;
    private Text Txt_Effect;
    private Image Img_Selected;

    private HeroAttributeWin parent;
    private RefStarLevel starLevelData;

    private string content;

    // 该天赋在本阶段是否激活
    private bool isActiva = true;

    /// <summary>
    /// Btn_Welkin is looked up here and not in Awake, so SetWelkinActive works only after Init has
    /// run.
    /// </summary>
    public void Init(HeroAttributeWin _parent, RefStarLevel _data)
    {
        Btn_Welkin = transform.Find("Btn_Welkin").gameObject;
        Go_Effect = transform.Find("Go_Effect").gameObject;
        Txt_Effect = UGUITool.GetChildControl<Text>(gameObject, "Go_Effect/Txt_Effect");
        Img_Selected = UGUITool.GetChildControl<Image>(gameObject, "Img_Selected");

        Img_Selected.gameObject.SetActive(false);
        Txt_Effect.gameObject.SetActive(false);
        Go_Effect.SetActive(false);

        parent = _parent;
        starLevelData = _data;
        isActiva = true;

        // 表示是此天赋为开启状态
        if (starLevelData.Phase == 0)
        {
            content = GameMessage.GetLang(starLevelData.nextAttr);
        }
        else
        {
            BoHeroInfoStruct boHeroInfoStruct = BizHero.GetBoHeroData(BizHero.GetCurrentHero());
            // The gain is the value at this phase minus the value at the previous phase, both at
            // the current hero's level. For example, 30 minus 20 shows "text+10".
            content = string.Format("{0}+{1}", GameMessage.GetLang(starLevelData.nextAttr), BizHero.CalculateCurHeroDetailedPropertiesByWelkin(starLevelData.attrType, starLevelData.StarLv, starLevelData.Phase, boHeroInfoStruct.level) - BizHero.CalculateCurHeroDetailedPropertiesByWelkin(starLevelData.attrType, starLevelData.StarLv, starLevelData.Phase - 1, boHeroInfoStruct.level));
        }
        // Stops the same effect, on the same object, that WelkinTip plays. A re-initialised node
        // therefore starts without the glow.
        Singleton<SFXPlay>.Instance.Stop(transform.Find("Btn_Empty").gameObject, "E_UI_HeroAttribute_Glow_01");
    }

    public void SetWelkinActive(bool _value)
    {
        Btn_Welkin.SetActive(_value);
    }

    public void WelkinTip()
    {
        float time = 1;
        // 播放界面特效
        Singleton<SFXPlay>.Instance.PlayUIEffect(transform.Find("Btn_Empty").gameObject, "E_UI_HeroAttribute_Glow_01", time, true, WindowType.Normal, 0);
    }
}
