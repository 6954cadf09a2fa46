/*
 * Turns the server's gift-reward list into GuildGiftReward entries by matching each entry's source
 * type and value against the guild gifts held in GuildCultivateModel when this object is built.
 */
using System.Collections.Generic;

public class GuildChestOpenResultBiz : CatBizBase 
{
	private GuildCultivateModel m_Model;
	private GuildCultivateModel model
	{
		get
		{
			return m_Model ?? (m_Model = Singleton<PersistentMgr>.Instance.GetInterface<GuildCultivateModel>());
		}
	}

	public List<GuildGiftReward> results = new List<GuildGiftReward>();

	private List<int> guildGifts;

	public GuildChestOpenResultBiz(List<NetClient.GuildGiftsRewadList> _results)
	{
		guildGifts = this.model.GetGiftList();

		ParseServerGiftsReward(guildGifts, _results);
	}

	protected override void OnAfterReconnected()
	{
		base.OnAfterReconnected();
	}

	protected override void OnDispose()
	{
		base.OnDispose();
	}

	/// <summary>
	/// Entries with no matching gift are dropped, so results can be shorter than the server list.
	/// </summary>
	private void ParseServerGiftsReward(List <int> _originalGifts, List<NetClient.GuildGiftsRewadList> _serverResults)
	{
		results.Clear();

		GuildGift guildGift;
		for(int k = 0; k < _serverResults.Count; k++)
		{
			if(this.FindGuildGift(_originalGifts, _serverResults[k]._from_type,(int)_serverResults[k]._from_value, out guildGift))
			{
				results.Add(new GuildGiftReward(guildGift, (int)_serverResults[k]._fragment, _serverResults[k]._gain_item_batch));				
			}
		}
	}

	/// <summary>
	/// Returns the first gift in list order whose source type and value both match. Ids the model
	/// cannot resolve are skipped, and when nothing matches, _gift is set to its default.
	/// </summary>
	private bool FindGuildGift(List<int> _originalGifts, int _sourceType, int _sourceValue, out GuildGift _gift)
	{
		GuildGift g;
		for(int i = 0; i < _originalGifts.Count; i++)
		{
			if(this.model.TryGetGift(_originalGifts[i], out g) 
			    && g.sourceType == _sourceType 
			    && g.sourceValue == _sourceValue)
			{
				_gift = g;
				return true;
			}
		}

		_gift = default(GuildGift);
		return false;
	}
}
