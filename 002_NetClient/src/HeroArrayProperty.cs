/// <summary>
/// 属性值要素。
/// </summary>
public struct HeroArrayProperty
{
    /// <summary>
    /// 属性类型。
    /// </summary>
    public ActorPropertyType type;

    /// <summary>
    /// 属性值。
    /// </summary>
    public int value;

    /// <summary>
    /// 实例化属性值要素。
    /// </summary>
    /// <param name="_type">属性类型。</param>
    /// <param name="_value">属性值。</param>
    public HeroArrayProperty(ActorPropertyType _type, int _value)
    {
        type = _type;
        value = _value;
    }

    /// <summary>
    /// 属性附加方法。
    /// </summary>
    /// <param name="_a">属性要素a。</param>
    /// <param name="_b">属性要素b。</param>
    /// <returns>附加属性要素。</returns>
    public static HeroArrayProperty operator +(HeroArrayProperty _a, HeroArrayProperty _b)
    {
        // On a type mismatch the result always takes _a's type, despite the log text; only the
        // values are summed.
        if (_a.type != _b.type)
        {
            CatDebugger.Log("属性类型不一致，随机选取一个属性类型。");
        }

        HeroArrayProperty _result;
        _result.type = _a.type;
        // Plain int addition, unchecked by default, so very large values wrap around.
        _result.value = _a.value + _b.value;
        return _result;
    }
}

/// <summary>
/// 武将对。
/// </summary>
public class HeroCouple
{
    /// <summary>
    /// 值X。
    /// </summary>
    public int x;

    /// <summary>
    /// 值Y。
    /// </summary>
    public int y;

    /// <summary>
    /// 实例化武将对。
    /// </summary>
    public HeroCouple()
    {
    }

    /// <summary>
    /// 实例化武将对。
    /// </summary>
    /// <param name="_x">值X。</param>
    /// <param name="_y">值Y。</param>
    public HeroCouple(int _x, int _y)
    {
        // Either value may be zero or less to mark an empty position, as HeroArrayCandidateCouple
        // reads it.
        x = _x;
        y = _y;
    }
}
