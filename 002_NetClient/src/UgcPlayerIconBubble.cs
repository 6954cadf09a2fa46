/*
 * Icon bubble for a UGC player base. It is placed at an anchor transform and shows the level
 * number over a background chosen by whether the base is the player's own. It can toggle a red
 * point, and each frame it turns to match the main world camera.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;


/// <summary>
///  UGC玩家基地  建筑昵称+等级
/// </summary>
public class UgcPlayerIconBubble : MonoBehaviour
{
    public Text txtStar;                        //star
    public Image bg;
    public Image redPoint;
    private Transform target;
    public void Init(Transform _target)
    {
        target = _target;
        transform.position = target.position;
    }

    /// <summary>
    /// isMyselfBase only picks which configured background sprite to load; the level is written as
    /// text either way.
    /// </summary>
    public void InitInfo(int level, bool isMyselfBase = false)
    {

        string strBgImg = string.Empty;
        string strStarImg = string.Empty;
        if (!isMyselfBase)
        {
            strBgImg = RefGeneral.GetStringValue("UgcEnemyBaseIslandImgbg", string.Empty);
        }
        else
        {
            strBgImg = RefGeneral.GetStringValue("UgcSelfBaseIslandImgBg", string.Empty);
        }

        //图片
        RefIcon.SetSprite(bg, strBgImg);
        // 等级文字
        txtStar.text = StringUtil.StringBuild(level);
    }

    public void SetBuildLevel(int level)
    {
        txtStar.text = StringUtil.StringBuild(level);
    }
    /// <summary>
    /// Skips SetActive when the state already matches, and does nothing if no red point image is
    /// assigned.
    /// </summary>
    public void RedPointIsvisible(bool isvisible)
    {
        if (redPoint != null && redPoint.gameObject.activeSelf != isvisible)
        {
            redPoint.gameObject.SetActive(isvisible);
        }
    }

    /// <summary>
    /// Runs after all Update calls, so it copies this frame's camera rotation and the bubble faces
    /// the camera.
    /// </summary>
    protected void LateUpdate()
    {
        transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
    }
}
