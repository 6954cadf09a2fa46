/*
 * Shows a three-hero combo: each hero's head icon and the text of the effect the trio forms. Hero
 * ids come in through InitCtrl. The display runs once the child controls have been found in Awake,
 * from whichever of the two calls happens last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboInfoCtrl : MonoBehaviour
{
	#region 数据
	Image mImgHeroIcon1;
	Image mImgHeroIcon2;
	Image mImgHeroIcon3;
	Text mTxtComboEffect;

    List<int> mHeroIds = new List<int>();
	#endregion

	#region 事件
	/// <summary>
	/// Can be called before or after Awake; before Awake the ids are kept and Awake shows them, so
	/// the result is the same either way.
	/// </summary>
	public void InitCtrl(List<int> heroIds)
	{
		// Keeps the caller's list object itself, so later changes to that list affect any later
		// display.
		mHeroIds = heroIds;
		if (mTxtComboEffect == null)
		{
			return;
		}
		ShowComboInfo();
	}

	void Awake()
	{
		GameObject mGoHeroIcons = transform.Find("Go_HeroArrange").gameObject;
		mImgHeroIcon1 = UGUITool.GetChildControl<Image>(mGoHeroIcons, "Img_HeroIcon_0");
		mImgHeroIcon2 = UGUITool.GetChildControl<Image>(mGoHeroIcons, "Img_HeroIcon_1");
		mImgHeroIcon3 = UGUITool.GetChildControl<Image>(mGoHeroIcons, "Img_HeroIcon_2");

		mTxtComboEffect = UGUITool.GetChildControl<Text>(gameObject, "Txt_ComboEffect");

		ShowComboInfo();
	}

	#endregion

	#region 函数
	//显示连携的图标和效果信息
	void ShowComboInfo()
	{
		// Needs exactly three ids; any other count leaves the icons and text as they were.
		if (mHeroIds.Count != 3)
		{
			return;
		}
		RefActor refActor1 = RefActor.GetRefData(mHeroIds[0]);
		RefActor refActor2 = RefActor.GetRefData(mHeroIds[1]);
		RefActor refActor3 = RefActor.GetRefData(mHeroIds[2]);
		RefIcon.SetSprite(mImgHeroIcon1, refActor1.HeadIcon);
		RefIcon.SetSprite(mImgHeroIcon2, refActor2.HeadIcon);
		RefIcon.SetSprite(mImgHeroIcon3, refActor3.HeadIcon);

        //显示连携效果
        int comboId = HeroModule.BizHero.GetComboId(refActor1.Id, refActor2.Id, refActor3.Id);
        RefComboHalo refBasicComboHalo = RefComboHalo.GetRefData(comboId);
        // With no combo entry for this trio, the icons stay set but the effect text is left
        // unchanged.
        if (refBasicComboHalo == null)
        {
            return;
        }
		mTxtComboEffect.text = refBasicComboHalo.ComboHaloEffectDes;
	}
	#endregion
}
