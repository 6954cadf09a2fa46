/// <summary>
/// Keeps one star soul instance id for a press tooltip and looks that soul up in the shared
/// StarSoulModel, which the constructor fetches from PersistentMgr.
/// </summary>
public class StarSoulPressToolTipBiz : CatBizBase
{

	public StarSoulPressToolTipBiz(int _instanceId)
	{
		this.instanceId = _instanceId;
		this.model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
	}

	private StarSoulModel model;

	private int m_instanceId;

	public int instanceId
	{
		get
		{
			return this.m_instanceId;
		}
		private set
		{
			this.m_instanceId = value;
		}
	}

	public bool TryGetStarSoul(out StarSoul _starSoul)
	{
		if (this.model.TryGetStarSoul(this.instanceId, out _starSoul))
		{
			return true;
		}
		return false;
	}
}
