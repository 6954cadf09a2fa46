/*
 * Wraps an item slot with a first-drop marker, an optional extra-drop marker and a gray effect on
 * the item icon. Awake binds the children and adds ImageEffect to the icon when it is missing.
 * Init fills the slot only if RefUniformItem knows the id; otherwise the previous contents stay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Img_ItemControl : MonoBehaviour
{
	private ItemSlotCtrl itemSlot;
	private Image Img_BonusIcon;
	private Image Img_GoblinBonus;
	private ImageEffect imageEffect;

	private int itemID;

	private void Awake ()
	{
		itemSlot = GetComponent<ItemSlotCtrl> ();
		Img_BonusIcon = UGUITool.GetChildControl<Image> (gameObject, "Img_BonusIcon");
		Img_GoblinBonus = UGUITool.GetChildControl<Image> (gameObject, "Img_GoblinBonus");

		Image img_item = UGUITool.GetChildControl<Image> (gameObject, "Img_ItemIcon");
		imageEffect = UGUITool.AddMissingComponent<ImageEffect> (img_item.gameObject);
	}
	
	public void Init (int _itemID, int _count = 1,bool _isShowExtraDrop = false,bool _isFirstDrop = false)
	{
		RefUniformItem refResourceItem = RefUniformItem.GetRefdata (_itemID);
		if (refResourceItem != null) {

			itemID = _itemID;
			itemSlot.Init (_itemID, _count);
			Img_BonusIcon.gameObject.SetActive (_isFirstDrop);

			// The extra-drop marker is null-checked, so this control works where that child is
			// absent.
			if (Img_GoblinBonus != null) {
				Img_GoblinBonus.gameObject.SetActive (_isShowExtraDrop);
			}
		}

	}

	/// <summary>
	/// Gray state toggles through the ImageEffect added in Awake.
	/// </summary>
	public void BeginGray ()
	{
		imageEffect.BeginGray ();
	}

	public void EndGray ()
	{
		imageEffect.EndGray ();
	}
}
