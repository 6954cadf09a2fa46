using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rune of the rune compose tree in RuneOperationWin: icon in its quality frame. As a material
/// of the current rune it shows owned/needed (red while short); on the path at the top it marks the
/// current rune. Clicking it makes its node the current one.
/// </summary>
public class UIRune : MonoBehaviour
{
    private Image imgIcon;
    private Image imgQuality;
    private Text txtCount;
    private GameObject goSelected;
    private Button btnRune;
    private bool isBound;

    private RelationQueueItem item;

    private void Awake()
    {
        Bind();
    }

    private void Bind()
    {
        if (isBound)
        {
            return;
        }
        isBound = true;
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        imgQuality = UGUITool.GetChildControl<Image>(gameObject, "Img_Quality");
        txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Count");
        goSelected = UGUITool.GetChildControl<Transform>(gameObject, "Img_Selected").gameObject;
        btnRune = UGUITool.AddMissingComponent<Button>(gameObject);
    }

    /// <summary>
    /// A material of the current rune, _needCount of which go into it.
    /// </summary>
    public void SetComposeMidRune(RelationQueueItem _item, int _needCount)
    {
        SetRune(_item);
        int ownCount = Singleton<ItemManager>.Instance.GetItemNum(_item.id);
        txtCount.gameObject.SetActive(true);
        txtCount.text = StringUtil.StringBuild(ownCount, "/", _needCount);
        txtCount.color = ownCount < _needCount ? Constant.CatColorRed : Constant.CatColorWhite;
        goSelected.SetActive(false);
    }

    /// <summary>
    /// A rune on the path from the tree's top to the current rune; _isCurrent marks the last one.
    /// </summary>
    public void SetComposeTopRune(RelationQueueItem _item, bool _isCurrent)
    {
        SetRune(_item);
        txtCount.gameObject.SetActive(false);
        goSelected.SetActive(_isCurrent);
    }

    /// <summary>
    /// Lets go of the node and the click before the rune is destroyed.
    /// </summary>
    public void DoDestory()
    {
        if (btnRune != null)
        {
            btnRune.onClick.RemoveAllListeners();
        }
        item = null;
    }

    private void SetRune(RelationQueueItem _item)
    {
        Bind();
        item = _item;
        RefUniformItem itemRef = RefUniformItem.GetRefdata(_item.id);
        RefIcon.SetSprite(imgIcon, itemRef.Icon);
        RefIcon.SetSprite(imgQuality, "equipQualityFrame_" + itemRef.Quality);
        btnRune.onClick.RemoveAllListeners();
        btnRune.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (item != null && RuneOperationWin.CurrentSelectRune.Value != item)
        {
            RuneOperationWin.CurrentSelectRune.Value = item;
        }
    }
}
