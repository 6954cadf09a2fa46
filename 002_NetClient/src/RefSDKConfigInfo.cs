/// <summary>
/// SDK 配置信息的键
/// The numbers sent to the platform SDK's getSDKConfig / getSDKConfigInfo.
/// </summary>
public enum RefSDKConfigInfo
{
    Key016 = 16,    //客服网址
    Key041 = 41,    //推送开关状态
    Key042 = 42,    //推送开关设置
}
