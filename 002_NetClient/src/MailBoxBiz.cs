/*
 * Business layer for the mail box. It reads mail from an IMailBoxData source, tracks the mail
 * being viewed in a reactive property, and raises plain events that other code can subscribe to
 * for opening, reading and claiming rewards. Claiming all rewards is forwarded to the data source,
 * and the caller's callback is held until the source answers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using UniRx;

using NetClient;
using UnityEngine;

public class MailBoxBiz : CatBizBase
{
	public delegate void Mail();

	public event Mail OpenMailEvent;
	public event Mail GetRewareEvent;
	public event Mail ReadMailEvent;

	private IMailBoxData mailBoxData;
	public IMailBoxGet mailBoxNet;



	private Action<bool> getAllAwardCallBack;

	public ReactiveProperty<MailData> CurMail { get; set; }
	
	
	public MailBoxBiz (IMailBoxData _iMailBoxData, IMailBoxGet _iMailBoxNet)
	{
		mailBoxData = _iMailBoxData;
		mailBoxNet = _iMailBoxNet;
		
		CurMail = new ReactiveProperty<MailData>();
	}

	public List<MailData> GetAllMailData()
	{
		return mailBoxData.GetAllMailBoxData();
	}

	/// <summary>
	/// Only one caller callback is held, so a second call before the data source answers replaces
	/// the first.
	/// </summary>
	public void GetAllAward(Action<bool> _callBack)
	{
		this.getAllAwardCallBack = _callBack;
		mailBoxData.GetAllAward(GetAllAwardCallBack);
	}

	/// <summary>
	/// Forwards only success; on false the caller's callback is not called.
	/// </summary>
	private void GetAllAwardCallBack(bool _isOk)
	{
		if(_isOk)
		{
			if(getAllAwardCallBack != null)
			{
				getAllAwardCallBack(true);
			}
		}
	}

	public GainItemBatch GetGainItemBatch()
	{
		return mailBoxData.GetGainItemBatch();
	}

	public bool IsHaveAwardMail()
	{
		List<MailData> mailDataList = mailBoxData.GetAllMailBoxData();
		for (int i = 0; i < mailDataList.Count; i++) 
		{
			if(mailDataList[i].mailitemType == MailitemType.Award)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// An unknown id returns false and leaves CurMail unchanged. A found mail is set as CurMail, so
	/// its subscribers see the new mail.
	/// </summary>
	public bool ViewMail(int _id)
	{
		MailData data = mailBoxData.GetMailBoxData(_id);
		if(data != null)
		{
			CurMail.Value = mailBoxData.GetMailBoxData(_id);
			return true;
		}
		return false;
	}

	/// <summary>
	/// ReadMail, OpenMail and GetReware only raise their events; nothing here changes mail state.
	/// </summary>
	public void ReadMail()
	{
		if(ReadMailEvent != null)
		{
			ReadMailEvent();
		}
	}

	public void OpenMail()
	{
		if(OpenMailEvent != null)
		{
			OpenMailEvent();
		}
	}

	public void GetReware()
	{
		if(GetRewareEvent != null)
		{
			GetRewareEvent();
		}
	}
}





public class MailData
{
	public int Mail_Id;
	public MailType Mail_Type;
	public string Mail_Icon;
	public DateTime SendTime;
	public int GetTime;
	public ReactiveProperty<bool> IsRead;
	public ReactiveProperty<bool> IsGetObtain;
	public string SenderName;
	public string SenderOrgName;
	public string Headline;
	public string Content;
	public List<MailDataItem> MainItem;
	public MailitemType mailitemType;
}


public class MailDataItem
{
	public int ItemID;
	public int Quantity;
	public string MailID;
}
