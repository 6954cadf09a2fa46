public enum NameErrorType
{
    /// <summary>
    /// The order of the values follows the name checks.
    /// </summary>
    Empty = 0,      // 空名字

    OverSize = 1,   // 名字字符过多

    Illegal = 2,    // 含有非法字符或者空格

    Occupied = 3,   // 名字已经被占用
}
