/// <summary>
/// (Reference data)
/// </summary>
public class RefEffectPoolSize : CatConfigDataBase<RefEffectPoolSize>
{
	[PrimaryKey]
	/// <summary>
	/// 编号
	/// </summary>
	public int id;
	/// <summary>
	/// 特效名
	/// </summary>
	public string name;
	/// <summary>
	/// 特效对象池大小
	/// </summary>
	public short poolsize;
	
    /// <summary>
    /// Returns whatever GetDataByKey gives for the id, with no fallback here.
    /// </summary>
    public static RefEffectPoolSize GetRefData(int _id)
    {
        RefEffectPoolSize res = null;
        res = GetDataByKey(_id);
        return res;
    }
}
