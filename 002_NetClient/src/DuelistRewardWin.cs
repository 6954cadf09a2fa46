/*
 * Shows the player's duelist title reward: a star row, the title's name and icon, two attribute
 * bonuses as percentages, and a scrolling reward list. OnInitGUI first looks up every control by
 * its path in the window hierarchy. OnPreOpen then takes the window's biz object, and OnAfterOpen
 * reads its model to fill the controls and pass the biz to the list. The escape key closes the
 * window only while it is fully opened.
 */
using UnityEngine;
using UnityEngine.UI;
using AR;

public class DuelistRewardWin : UIBaseWindow,IEscapeClickHandler
{
    /// <summary>
    /// Assigned in OnPreOpen and read in OnAfterOpen; the as-cast yields null when windowBiz is not
    /// a DuelistMainBiz.
    /// </summary>
    private DuelistMainBiz biz;

    // Revard
    private Text txtTitleName;
    private Image imageTitleIcon;
    /// <summary>
    /// The five star images are lit from left to right, so star N shows only when the star value is
    /// at least N.
    /// </summary>
    private Image imageStar1;
    private Image imageStar2;
    private Image imageStar3;
    private Image imageStar4;
    private Image imageStar5;
    private Text attribute1Num;
    private Text attribute2Num;

    // ScrollView
    private DuelistRewardScrollRect duelistRewardScrollRect;

    /// <summary>
    /// OnEscapeClick closes the window by a literal string with the same text, not by this field.
    /// </summary>
    public static string WinName = "DuelistRewardWin";

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Revard
        txtTitleName = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleName/Txt_Name");
        imageTitleIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Img_TitleIcon");
        // Each star path repeats its last name because the image sits in a child of the same name.
        imageStar1 = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Go_Star/Img_Star0/Img_Star0");
        imageStar2 = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Go_Star/Img_Star1/Img_Star1");
        imageStar3 = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Go_Star/Img_Star2/Img_Star2");
        imageStar4 = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Go_Star/Img_Star3/Img_Star3");
        imageStar5 = UGUITool.GetChildControl<Image>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_TitleAndStar/Go_Star/Img_Star4/Img_Star4");
        attribute1Num = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_Attribute/Go_Attribute1/Txt_Num");
        attribute2Num = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_MyDeulistInfo/Go_Attribute/Go_Attribute2/Txt_Num");

        // ScrollView
        duelistRewardScrollRect = transform.Find("Go_Reward/Go_RewardList/Go_Scroll").GetComponent<DuelistRewardScrollRect>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        biz = windowBiz as DuelistMainBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Title Revard
        switch (biz.Model.GetRpDuelistStar().Value)
        {
            case 0:
                imageStar1.enabled = false;
                imageStar2.enabled = false;
                imageStar3.enabled = false;
                imageStar4.enabled = false;
                imageStar5.enabled = false;
                break;
            case 1:
                imageStar1.enabled = true;
                imageStar2.enabled = false;
                imageStar3.enabled = false;
                imageStar4.enabled = false;
                imageStar5.enabled = false;
                break;
            case 2:
                imageStar1.enabled = true;
                imageStar2.enabled = true;
                imageStar3.enabled = false;
                imageStar4.enabled = false;
                imageStar5.enabled = false;
                break;
            case 3:
                imageStar1.enabled = true;
                imageStar2.enabled = true;
                imageStar3.enabled = true;
                imageStar4.enabled = false;
                imageStar5.enabled = false;
                break;
            case 4:
                imageStar1.enabled = true;
                imageStar2.enabled = true;
                imageStar3.enabled = true;
                imageStar4.enabled = true;
                imageStar5.enabled = false;
                break;
            case 5:
                imageStar1.enabled = true;
                imageStar2.enabled = true;
                imageStar3.enabled = true;
                imageStar4.enabled = true;
                imageStar5.enabled = true;
                break;
        }
        // The title row is chosen by score rank, not by the star value used above.
        RefDuelistTitle title_1 = RefDuelistTitle.GetRefdata(biz.Model.GetScoreRank());
        txtTitleName.text = RefLanguage.GetLanguage(title_1.TitleName).Content;
        imageTitleIcon.SetNativeSize();
        RefIcon.SetSprite(imageTitleIcon,title_1.TitleIcon);
        // Appends a percent sign to the raw number, so 12 becomes "12%".
        attribute1Num.text = string.Format("{0}{1}",title_1.AttrAddition1Num,"%");
        attribute2Num.text = string.Format("{0}{1}", title_1.AttrAddition2Num, "%");

        // ScrollView
        duelistRewardScrollRect.InitData(biz);
    }

    /// <summary>
    /// Returns true when the escape press was handled by closing this window, and false otherwise.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("DuelistRewardWin", true);
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void OnPreClose()
    {
        // Adds nothing beyond the base close step.
        base.OnPreClose();
    }
}
