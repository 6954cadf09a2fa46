/*
 * Icon bubble for a resource island. InitInfo picks the background and level-frame sprites by
 * owner type and the icon by resource type, all from configured sprite names, and then writes the
 * island level. Separate setters toggle the attacked marker and the no-hero marker, and LateUpdate
 * keeps the bubble turned toward the main world camera.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 资源岛  昵称+等级
/// </summary>
public class UgcResIconBubble : MonoBehaviour
{
    public Text txtStar;                        //star
    public Image bg;
    public Image icon;
    public Image Img_Attacked;
    public Image Img_LevelBG;
    public Image Img_NoHero;
    private Transform target;
    public void Init(Transform _target)
    {
        target = _target;
        transform.position = target.position;
    }

    public void InitInfo(WorldMapModel.UgcResIslandInfo info)
    {
        string strBgImg = string.Empty;
        string strLvImg = string.Empty;
        // Npc and Enemy share the enemy sprites. Any other owner type skips the lookup.
        switch (info.belongType)
        {
            case WorldMapModel.IslandBelongType.Myself:
                strBgImg = RefGeneral.GetStringValue("UgcSelfResIslandImgBg", string.Empty);
                strLvImg = RefGeneral.GetStringValue("UgcSelfResIslandLvImgBg", string.Empty);
                break;
            case WorldMapModel.IslandBelongType.Npc:
            case WorldMapModel.IslandBelongType.Enemy:
                strBgImg = RefGeneral.GetStringValue("UgcEnemyResIslandImgbg", string.Empty);
                strLvImg = RefGeneral.GetStringValue("UgcEnemyResIslandLvImgbg", string.Empty);
                break;
            default:break;
        }

        string strIcon = string.Empty;
        // Only the four listed resource types look up an icon name.
        switch (info.resourceType)
        {
            case UgcResIslandTypes.Gold:
                strIcon = RefGeneral.GetStringValue("UgcGoldResIslandImg", string.Empty);
                break;
            case UgcResIslandTypes.Diamond:
                strIcon = RefGeneral.GetStringValue("UgcDiamondResIslandImg", string.Empty);
                break;
            case UgcResIslandTypes.TrainStone:
                strIcon = RefGeneral.GetStringValue("UgcTrainStoneResIslandImg", string.Empty);
                break;
            case UgcResIslandTypes.MagicSpar:
                strIcon = RefGeneral.GetStringValue("UgcMagicSparResIslandImg", string.Empty);
                break;
            default:break;
        }

        //图片
        RefIcon.SetSprite(bg, strBgImg);
        RefIcon.SetSprite(icon, strIcon);
        RefIcon.SetSprite(Img_LevelBG, strLvImg);
        // 等级文字
        txtStar.text = StringUtil.StringBuild(info.islandLevel);
    }

    /// <summary>
    /// Touches the GameObject only when its active state differs, so repeated calls from Update
    /// change nothing once the state matches.
    /// </summary>
    public void SetAttackIconIsvisible(bool isvisible)
    {
        if (Img_Attacked.gameObject.activeSelf != isvisible)
        {
            Img_Attacked.gameObject.SetActive(isvisible);
        }
    }
    /// <summary>
    /// Inverted: true hides the no-hero marker and false shows it, so a garrisonedHero of true
    /// hides it. It acts only when the state needs to change.
    /// </summary>
    public void SeGrassionHeroIsvisible(bool isvisible)
    {
        if (Img_NoHero.gameObject.activeSelf == isvisible)
        {
            Img_NoHero.gameObject.SetActive(!isvisible);
        }
    }
    /// <summary>
    /// Runs after every Update call, so the bubble matches the camera rotation for this frame.
    /// </summary>
    protected void LateUpdate()
    {
        transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
    }
}
