/*
 * A clickable UI entry for one friend in the chest window: it caches its named child images and
 * text when the object wakes, and it takes pointer clicks from the Unity event system.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Go_Friend_UGCChestWin : MonoBehaviour, IPointerClickHandler
{

    private UGCChestWin parent;

    private Image Img_Selected;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Text Txt_Name;

    public int playerID;

    #region lift cycle

    /// <summary>
    /// Each child control is looked up once by its exact object name, so these names must match the
    /// child objects under this GameObject.
    /// </summary>
    private void Awake()
    {
        Img_Selected = UGUITool.GetChildControl<Image> (gameObject, "Img_Selected");
        Img_Bg = UGUITool.GetChildControl<Image> (gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image> (gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image> (gameObject, "Img_Frame");
        Txt_Name = UGUITool.GetChildControl<Text> (gameObject, "Txt_Name");

    }

    private void OnDestroy()
    {
        
    }

    #endregion

    public void Init (UGCChestWin _parent, int _playerID, string _playerName, int _icon)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }
}
