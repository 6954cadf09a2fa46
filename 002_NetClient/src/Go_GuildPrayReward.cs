/*
 * Fills a reward row. On the first InitInfo call it finds the Img_Icon, Txt_Name and Txt_Num
 * children, then shows the item's icon, localized name and the given count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_GuildPrayReward : MonoBehaviour
{
	private Image imgIcon;

	private Text txtName;

	private Text txtNum;

	public void InitInfo(int _itemID, int _num)
	{
		// The null check on imgIcon makes the child lookups run once, with later calls reusing the
		// cached references.
		if (this.imgIcon == null)
		{
			this.imgIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Icon");
			this.txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Name");
			this.txtNum = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Num");
		}
		RefUniformItem refdata = RefUniformItem.GetRefdata(_itemID);
		RefIcon.SetSprite(this.imgIcon, refdata.Icon);
		this.txtName.text = GameMessage.GetLang(refdata.Name);
		this.txtNum.text = _num.ToString();
	}
}
