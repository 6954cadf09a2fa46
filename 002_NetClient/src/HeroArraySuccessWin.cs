/*
 * Shows the outcome of reaching one hero array restraint condition, identified by the condition id
 * in HeroArraySuccessBiz. AddSubscribe builds the title from the condition's description and a
 * reward line from its array number, level and attribute bonus. The window has no buttons of its
 * own and closes through the escape handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroArraySuccessWin : UIBaseWindow, IEscapeClickHandler
{
    Text txtTitle;
    Text txtReward;

    HeroArraySuccessBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtTitle= this.GetChildControl<Text>("Go_HeroArraySuccess/Go_LevelUp/Tex_Name");
        txtReward = this.GetChildControl<Text>("Go_HeroArraySuccess/Txt_Content");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as HeroArraySuccessBiz;
        RefHeroArrayResTrain dataTrain = RefHeroArrayResTrain.GetRefData(biz.condtion);
        txtTitle.text = GameMessage.GetLang(dataTrain.restrainDes);
        ActorPropertyType pro = dataTrain.attType;
        // attType values above 21 are shown as a percentage of attValue scaled by 0.01 with two
        // decimals, so 1250 becomes "12.50%". Lower values are shown as the plain integer.
        bool isPercentType = (int)pro > 21;
        string valueTips = isPercentType ? StringUtil.StringBuild((dataTrain.attValue * 0.01f).ToString("f2"), "%") : dataTrain.attValue.ToString();
        string leftTips = GameMessage.GetLang("ArrayUpgradeTips", dataTrain.arrayNum, dataTrain.arrayLevel);
        // The attribute enum name itself is used as the language key for its display name.
        string rightTips = GameMessage.GetLang("ArrayMainHeroTips", GameMessage.GetLang(pro.ToString()), valueTips);
        txtReward.text = StringUtil.StringBuild(leftTips, ",", rightTips);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    
    private void Close()
    {
        UIWindowController.Instance.CloseWindow(this.GetType().Name);
    }

    /// <summary>
    /// Closes only when opened and returns true; otherwise it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Close();
            return true;
        }
        else
            return false;
    }
}
