/*
 * Wraps a reward item's UI object, finding its icon Image and count Text children by name once,
 * when constructed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Being a struct, each copy holds the same child references.
/// </summary>
public struct Go_Reward
{
    GameObject parent;
    public Image Img_ItemIcon;//道具图片
    public Text Txt_Num;//道具数量

    public Go_Reward(GameObject _parent)
    {
        parent = _parent;
        Img_ItemIcon = UGUITool.GetChildControl<Image>(_parent, "Img_ItemIcon");
        Txt_Num = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
    }
}//end Struct-Go_Reward
