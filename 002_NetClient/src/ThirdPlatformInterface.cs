/// <summary>
/// The calls ThirdPlatformManager makes on the platform SDK bridge (ThirdPlatform and its
/// Android / iOS subclasses).
/// </summary>
public interface ThirdPlatformInterface
{
    int processSDKVersionUpdate();
    void processSDKLogin(string _loginCallBack);
    void processSDKReLogin(int isSwitchAccount);
    void processGameRetureLoginScreen();
    void processEnterGame(string accountMSG);
    int processGameLogout();
    int getSDKUserCenterAmount();
    void processSDKUserCenterForIndex(int index);
    int getIsOpenPlatformScreen(string payMSG);
    void processPlatformPay(string payMSG);
    void processExitGame();
    void statisticalInterface(string statisticalMSG);
    void getSDKConfig(string content);
    string getSDKConfigInfo(string content);
    void pushLocalNotification(string content);
}
