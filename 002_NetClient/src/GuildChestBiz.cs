/*
 * Holds the guild gift list for the chest screen, read from GuildCultivateModel and sorted so
 * gifts from chest opening come first. Opening one gift or all gifts goes through the model. On
 * success the list is re-read and re-sorted, chestInfoUpdateEvent and giftsUpdateEvent fire, and
 * then the caller's stored callback gets the result. Red-point updates and reconnects also raise
 * the events so views re-read their data.
 */
using System.Collections.Generic;

public class GuildChestBiz : CatBizBase 
{
	public List<int> giftList = new List<int>();

	private GuildCultivateModel m_CultivateModel;
	/// <summary>
	/// Fetched on first use and then cached.
	/// </summary>
	private GuildCultivateModel cultivateModel
	{
		get
		{
			if(m_CultivateModel == null)
			{
				m_CultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>();
			}
			
			return m_CultivateModel;
		}
	}

	private System.Action mActionClose;

	public event System.Action giftsUpdateEvent;
	public event System.Action chestInfoUpdateEvent;

	public int guildGiftCount 
	{
		get 
		{
			return (giftList != null ? giftList.Count : 0); 
		}
	}
	
	public GuildChest guildChest 
	{
		get { return this.cultivateModel.guildChest; }
	}
	
	public GuildGiftBox giftBox 
	{
		get { return this.cultivateModel.giftBox; } 
	}
	
	/// <summary>
	/// exp divided by expNeed, clamped to 0..1, with an expNeed of 0 counting as full; e.g. 30 of
	/// 120 gives 0.25.
	/// </summary>
	public float chestUpgradeProgress 
	{
		get 
		{
			GuildChest chest = cultivateModel.guildChest;
			return UnityEngine.Mathf.Clamp01(chest.expNeed == 0 ? 1f : chest.exp / (float)chest.expNeed);
		}
	}

	public GuildChestBiz(System.Action closeCallback = null)
	{
		// The field starts out null, so removing and then adding leaves just the given callback,
		// or null if none was passed.
		mActionClose -= closeCallback;
		mActionClose += closeCallback;

		giftList = this.cultivateModel.GetGiftList();
		SortGift(ref giftList);

		cultivateModel.GuildRedpointUpdateEvent += OnGuildChestRedpointUpdate;
	}

	/// <summary>
	/// Runs the close callback at most once, then clears it.
	/// </summary>
	public void CloseCallback()
	{
		if(mActionClose != null)
		{
			mActionClose();
			mActionClose = null;
		}
	}

	protected override void OnAfterReconnected()
	{
		base.OnAfterReconnected();
		if (giftsUpdateEvent != null)
		{
			giftsUpdateEvent();
		}
		if (chestInfoUpdateEvent != null)
		{
			chestInfoUpdateEvent();
		}
	}

	
	/// <summary>
	/// Unhooks the red-point handler added in the constructor and drops pending callbacks, so late
	/// replies reach no caller.
	/// </summary>
	protected override void OnDispose()
	{
		base.OnDispose();
		this.cultivateModel.GuildRedpointUpdateEvent -= OnGuildChestRedpointUpdate;
		this.openGiftCallBack = null;
		this.openAllGiftCallBack = null;
	}

	public bool TryGetChest(int _id, out GuildGift _chest)
	{
		return this.cultivateModel.TryGetGift(_id, out _chest);
	}

	private System.Action<bool> openGiftCallBack;
	public void RequestOpenGift(int _id, System.Action<bool> _callBack)
	{
		openGiftCallBack = _callBack;
		this.cultivateModel.RequestOpenGift(_id, OpenGiftCallBack);
	}

	/// <summary>
	/// error is 1 when the model has no gifts and 0 otherwise; the check reads the model, not the
	/// cached giftList.
	/// </summary>
	public bool TestOpenAllGift(out int error)
	{
		List<int> giftList = this.cultivateModel.GetGiftList();
		if(null == giftList || giftList.Count == 0)
		{
			error = 1;
			return false;
		}
		error = 0;
		return true;
	}

	private System.Action<bool> openAllGiftCallBack;
	public void RequestOpenAllGift(System.Action<bool> _callBack)
	{
		openAllGiftCallBack = _callBack;
		this.cultivateModel.RequestOpenAllGift(OpenAllGiftCallBack);
	}

	private void OpenGiftCallBack(bool _ok)
	{
		if(_ok == true)
		{
			giftList = this.cultivateModel.GetGiftList();
			SortGift(ref giftList);

			if (chestInfoUpdateEvent != null)
			{
				chestInfoUpdateEvent();
			}

			if(giftsUpdateEvent != null)
			{
				giftsUpdateEvent();
			}
		}

		if(openGiftCallBack != null)
		{
			openGiftCallBack(_ok);
		}
	}

	private void OpenAllGiftCallBack(bool _ok)
	{
		if(_ok == true)
		{
			giftList = this.cultivateModel.GetGiftList();
			SortGift(ref giftList);

			if (chestInfoUpdateEvent != null)
			{
				chestInfoUpdateEvent();
			}

			if(giftsUpdateEvent != null)
			{
				giftsUpdateEvent();
			}
		}
		
		if(openAllGiftCallBack != null)
		{
			openAllGiftCallBack(_ok);
		}
	}

	private void OnGuildChestRedpointUpdate()
	{
		if(giftsUpdateEvent != null)
		{
			giftsUpdateEvent();
		}
	}

	/// <summary>
	/// Gifts whose source row type is GuildChestOpen rank 0 and all others rank 1; List.Sort is
	/// unstable, so the order within a rank is not kept.
	/// </summary>
	private void SortGift(ref List<int> _giftList)
	{
		_giftList.Sort(delegate(int a, int b) {
			GuildGift guildGiftA;
			GuildGift guildGiftB;
			this.TryGetChest(a, out guildGiftA);
			this.TryGetChest(b, out guildGiftB);
			RefGuildGiftEvent sourceDataA = RefGuildGiftEvent.GetRefData(guildGiftA.sourceType);
			RefGuildGiftEvent sourceDataB = RefGuildGiftEvent.GetRefData(guildGiftB.sourceType);
			int rankA = (sourceDataA.type == GuildGiftSource.GuildChestOpen) ? 0 : 1;
			int rankB = (sourceDataB.type == GuildGiftSource.GuildChestOpen) ? 0 : 1;
			return rankA.CompareTo(rankB);
		});
	}
}
