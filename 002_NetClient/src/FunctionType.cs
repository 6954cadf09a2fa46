/// <summary>
/// 功能开启表id
/// The function open ids of the system setting window's entries (language 50 and support 58
/// as the welcome window checks them).
/// </summary>
public enum FunctionType
{
    MultiLanguage = 50,     //多语言
    Supports = 58,          //客服
    CopyRight = 59,         //版权
    TermsofService = 60,    //服务条款
}
