/*
 * Fills one hero portrait in a ranking row from a TeamViewHeroData: the portrait, the star-based
 * background and frame, the level text, the star count and the class icon. Awake caches the child
 * images by name, and InitInfo, called by RankGroup for each visible slot, sets all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rank_HeroIcon : MonoBehaviour
{
    private Image imgHeroIcon;
    private Image imgHeroIconBg;
    private Image imgQualityFrame;
    private Image imgHeroClassBg;
    private Image imgHeroClass;
    private Image imgAdornClass;
    private StarLevelControl slvHero;
    private Text txt_Level;

    private void Awake()
    {
        imgHeroIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroIcon");
        imgHeroIconBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroIconBg");
        imgQualityFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_QualityFrame");
        imgHeroClassBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroClassBg");
        imgHeroClass = UGUITool.GetChildControl<Image>(this.gameObject, "Img_HeroClass");
        imgAdornClass = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Adorn_Class");
        slvHero = transform.Find("SLv_Hero").GetComponent<StarLevelControl>();
        txt_Level = UGUITool.GetChildControl<Text>(this.gameObject, "Img_Level/Txt_Level");
    }

    public void InitInfo(TeamViewHeroData _teaminfo)
    {
        // The hero's reference entry supplies the head icon and the class. The star count picks
        // three sprites by name, so starNum 4 loads equipQualityBG_4, heroQualityFrame_4 and
        // heroClassAdorn_4.
        RefActor refHero = RefActor.GetRefData(_teaminfo.heroId);

        RefIcon.SetSprite(imgHeroIcon, refHero.HeadIcon);
        RefIcon.SetSprite(imgHeroIconBg, string.Format("equipQualityBG_{0}", _teaminfo.starNum));
        RefIcon.SetSprite(imgQualityFrame, string.Format("heroQualityFrame_{0}", _teaminfo.starNum));
        RefIcon.SetSprite(imgAdornClass, string.Format("heroClassAdorn_{0}", _teaminfo.starNum));
        txt_Level.text = _teaminfo.level.ToString();
        slvHero.SetStarLevel(_teaminfo.starNum);

        // Class values 1 to 3 choose the icon and its background. Any other value leaves both
        // images as the previous InitInfo set them, which shows through because RankGroup rows are
        // recycled.
        switch (refHero.Class)
        {
            case 1:
                RefIcon.SetSprite(imgHeroClass, "icon_dps");
                RefIcon.SetSprite(imgHeroClassBg, "icon_dps_BG");
                break;
            case 2:
                RefIcon.SetSprite(imgHeroClass, "icon_tank");
                RefIcon.SetSprite(imgHeroClassBg, "icon_tank_BG");
                break;
            case 3:
                RefIcon.SetSprite(imgHeroClass, "icon_heals");
                RefIcon.SetSprite(imgHeroClassBg, "icon_heals_BG");
                break;
        }
    }
}
