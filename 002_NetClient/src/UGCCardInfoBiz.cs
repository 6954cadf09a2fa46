/// <summary>
/// Carries the monster to show in the card info window.
/// </summary>
public class UGCCardInfoBiz : CatBizBase
{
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
}
