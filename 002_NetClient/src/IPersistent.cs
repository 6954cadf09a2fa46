/// <summary>
/// 持久性接口
/// </summary>
public interface IPersistent
{
    /// <summary>
    /// Init and Unit are called as a pair around the object's lifetime.
    /// </summary>
    void Init();
    void Unit() { }
}
