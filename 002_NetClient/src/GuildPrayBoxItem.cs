/*
 * Drives one guild prayer chest button. SetInfo stores the shared GuildPrayBiz, the chest index
 * and its prayer requirement, then picks the closed or open icon and the red dot. A click checks
 * the requirement and whether the chest is already claimed, then asks the biz to claim it. Holding
 * for 0.5 seconds instead sets the biz's shown index and raises its show-reward event, and
 * releasing raises the hide event. isLongPress links the two paths, so the click that ends a hold
 * is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 公会祈福宝箱Item
/// </summary>
public class GuildPrayBoxItem : MonoBehaviour ,IPointerClickHandler {

	Image imgIcon;
	Image imgIconOpen;
	Image imgRedPoint;
	Text txtNum;
    ImageAction imageAction;

	private int Index;
	int awardProgress;

	private GuildPrayBiz Biz;
	
	bool isLongPress;


	private void Awake()
	{
        imageAction = gameObject.GetComponent<ImageAction>();
		imgIcon = UGUITool.GetChildControl<Image>(gameObject,"Img_Icon");
		imgIconOpen = UGUITool.GetChildControl<Image>(gameObject,"Img_IconOpen");
		imgRedPoint = UGUITool.GetChildControl<Image>(gameObject,"Img_RedPoint");
		txtNum = UGUITool.GetChildControl<Text>(gameObject,"Tex_Num");
        //用ImageAction处理长按事件
        imageAction.SetPressEvent(0.5f, TipShow, TipHide);
	}

    //销毁时移除PressEvent防止内存泄露
    private void OnDestroy()
    {
        imageAction.RemovePressEvent();
    }

	/// <summary>
	/// 点击
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick (PointerEventData eventData)
	{	
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
		// After a hold, the click that follows the release lands in the else branch, which clears
		// the flag so the next plain click works again.
		if(!isLongPress)
		{
			UGUITool.IgnoreRaycast(gameObject, 0.5f);
			if (Biz != null)
			{
				GuildLocalBless ben = Biz.GuildBless;
				// awardProgress holds the prayer count required by SetInfo; for example, a
				// requirement of 10 with BlessTimes 7 shows the not-enough message.
				if (ben.BlessTimes < awardProgress)
				{
					GameMessage.TipsMessage(GameMessage.GetLang("GuildPrayLimit_1"));
					return;
				}

				// BlessAwardProgress counts the chests already claimed: with progress 2, the
				// chests at Index 1 and 2 report that they are already claimed.
				if (Biz.GuildBless.BlessAwardProgress >= Index)
				{
					GameMessage.TipsMessage(GameMessage.GetLang("GuildPrayLimit_2"));
					return ;
				}
				
				Biz.GuildBlessAward(GuildBlessAwardCallBack);
			}
		}
		else
		{
			isLongPress = false;
			return ;
		}
	}
	/// <summary>
	/// 设置Item信息
	/// </summary>
	/// <param name="_biz">Biz.</param>
	/// <param name="_index">Index.</param>
	/// <param name="_blessAwardProgress">Bless award progress.</param>
	/// <param name="_prayRequirement">Pray requirement.</param>
    public void SetInfo(GuildPrayBiz _biz,int _index,int _blessAwardProgress,int _prayRequirement)
    {
        isLongPress = false;
        Index = _index;
        Biz = _biz;
		awardProgress = _prayRequirement;
        // A chest is open when _blessAwardProgress >= _index. The red dot shows only on a closed
        // chest whose requirement is met; for example, progress 1, index 2, requirement 5 and
        // BlessTimes 6 show the closed icon with a red dot.
        imgIcon.gameObject.SetActive(_blessAwardProgress < _index);
        imgIconOpen.gameObject.SetActive(_blessAwardProgress >= _index);
		imgRedPoint.gameObject.SetActive(_blessAwardProgress < _index && Biz.GuildBless.BlessTimes >= _prayRequirement);
		if (_blessAwardProgress < _index)
		{
			if(Biz.GuildBless.BlessTimes >= _prayRequirement){
				// This method only ever sets the shared flag to true, never back to false.
				_biz.guildModel.prayExistsBlessReward.Value = true;
			}
		}

        txtNum.text = _prayRequirement.ToString();
    }
		
	/// <summary>
	/// 按住显示Tips
	/// </summary>
	void TipShow()
	{
            if (Biz != null)
            {
                // Marks the hold so OnPointerClick drops the click that ends it.
                isLongPress = true;
			    //设置当前正在祈福的编号
			    Biz.SetCurShowIndex(Index);
			    Biz.ShowGuildPrayRewardEvent();
            }
	}

	/// <summary>
	/// 隐藏Tips
	/// </summary>
	void TipHide()
	{
		if (Biz != null) Biz.HideGuildPrayRewardEvent ();
	}
	/// <summary>
	/// 宝箱开启回调
	/// </summary>
	/// <param name="_isOk">If set to <c>true</c> is ok.</param>
	void GuildBlessAwardCallBack(bool _isOk)
	{
		// On failure or with no biz nothing happens. On success this item does not redraw itself;
		// it only plays the effect and raises the biz event.
		if (_isOk && Biz!= null) 
		{
			Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_GetGold_1");
			Biz.GuildBlessAwardEvent();
		}
	}
}
