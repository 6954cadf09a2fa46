/// <summary>
/// 共享定义
/// Values shared with the item table, the function open table and the platform SDK.
/// </summary>
public static class ShareDefine
{
    /// <summary>
    /// The currency item (RefUniformItem id) a lack of which ItemManager.ProcessItemLack handles.
    /// </summary>
    public enum ItemLackType
    {
        ILT_Diamond = 1,
    }

    /// <summary>
    /// 功能开启表的id
    /// </summary>
    public enum FunctionOpen
    {
        FO_FORBID = 69,     //名字禁止空格
    }

    /// <summary>
    /// What the SDK's processGameLogout answers; a game with no SDK answers 0.
    /// </summary>
    public enum PLF_BUSINESS_LOGOUT_CODE
    {
        PBLC_SUCCESS = 0,
    }
}
