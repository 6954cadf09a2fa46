/*
 * Caches the icon, frame and background images of a UI item object and its row of sign images, all
 * looked up among its children once at construction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct EquipUniqueItem
{
    public GameObject Parent;
    public Image Img_Icon;
    public Image Img_Frame;
    public Image Img_Bg;
    private Transform Go_Sign;
    public List<Image> SignList;

    public EquipUniqueItem(GameObject _parent)
    {
        this.Parent = _parent;
        this.Img_Icon = UGUITool.GetChildControl<Image>(_parent, "Img_Icon");
        this.Img_Frame = UGUITool.GetChildControl<Image>(_parent, "Img_Frame");
        this.Img_Bg = UGUITool.GetChildControl<Image>(_parent, "Img_Bg");
        this.Go_Sign = _parent.transform.Find("Go_Sign");
        this.SignList = new List<Image>();
        // Children named Img_Sign0 up to one below MaxUniqueLevel must exist under Go_Sign: with
        // 3, Img_Sign0 to Img_Sign2 fill SignList in that order.
        for (int i = 0; i < Singleton<GeneralDefine>.Instance.MaxUniqueLevel; i++)
            this.SignList.Add(Go_Sign.Find(string.Format("Img_Sign{0}", i)).GetComponent<Image>());
    }
}
