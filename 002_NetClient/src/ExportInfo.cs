/*
 * Shows one hero's portrait, a number, and that number's share of a total as a bar.
 */
using UnityEngine;

public class ExportInfo : MonoBehaviour
{

    UnityEngine.UI.Text txtdamage;
    HeroPortraitCtrlSimple heroProtrait;
    UnityEngine.UI.Slider pgbCurExp;

    void Awake()
    {
        txtdamage = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Txt_damage");
        pgbCurExp = UGUITool.GetChildControl<UnityEngine.UI.Slider>(gameObject, "Pgb_CurExp");
        heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(gameObject, "Go_HeroProtrait");
    }

    public void InitInfo(int _expro, int _heroid, int _allexpro)
    {
        HeroModule.BoHeroInfoStruct data = HeroModule.BizHero.GetBoHeroData(_heroid);
        heroProtrait.SetContent(_heroid, data.rankLevel);
        txtdamage.text = _expro.ToString();
        // A zero total or value gives an empty bar without dividing; otherwise 250 of 1000 gives
        // 0.25.
        if (_allexpro == 0 || _expro == 0)
        {
            pgbCurExp.value = 0;
        }
        else
        {
            pgbCurExp.value = (float)_expro / _allexpro;
        }
    }

    
}
