/// <summary>
/// Carries the monster to show in the card info window.
/// </summary>
public class UGCCardInfoBiz : CatBizBase
{
	/// <summary>
	/// What kind of card the info is for: a monster card or a global skill card.
	/// </summary>
	public enum UGCCardType
	{
		None,
		MonsterCard,
		GlobalSkill,
	}

	private UGCMonster cardMonster;

	public UGCMonster monster
	{
		get
		{
			return this.cardMonster;
		}
		private set
		{
			this.cardMonster = value;
		}
	}

	public UGCCardInfoBiz(UGCMonster _monster)
	{
		this.monster = _monster;
	}

	/// <summary>
	/// By card id: a monster card shows the player's cultivated monster of that id; other cards
	/// (and a monster the player does not have) carry no monster.
	/// </summary>
	public UGCCardInfoBiz(UGCCardType _type, int _id)
	{
		UGCMonster card;
		if (_type == UGCCardType.MonsterCard && Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>().TryGetMonster(_id, out card))
		{
			this.monster = card;
		}
	}
}
