/*
 * Shows one card attribute row: OnInitGUI binds the icon, value and name widgets, then InitCtrl
 * copies the icon name, value text and name text from the data.
 */
using UnityEngine;
using UnityEngine.UI;


public class GoCardAttribCtrl : MonoBehaviour 
{
	private Image mImageIcon;
	private Text mTxtAttribVal;
	private Text mTxtAttribName;

	public void OnInitGUI()
	{
		mImageIcon = UGUITool.GetChildControl<Image>(gameObject,"Img_Icon");
		mTxtAttribVal = UGUITool.GetChildControl<Text>(gameObject,"Txt_Num");
		mTxtAttribName = UGUITool.GetChildControl<Text>(gameObject,"Txt_Attribute");
	}

	public void InitCtrl(UGCCardAttribData data)
	{
		RefIcon.SetSprite(mImageIcon,data.icon);
		mTxtAttribVal.text = data.value;
		mTxtAttribName.text = data.name;
	}
}
