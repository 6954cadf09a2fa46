public enum LoginType
{
    /// <summary>
    /// None and Test both mean test login.
    /// </summary>
    None = 0, // 测试登录方式

    Formal = 1, // 正式登录

    Tourist = 2, // 游客登录

    Test = 3, // 测试登录
}
