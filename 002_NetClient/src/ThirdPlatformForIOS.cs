/*
 * Specialises ThirdPlatform for iOS and overrides every virtual request with a body that matches
 * the base class. Void methods do nothing, int methods return 0 and getSDKConfigInfo returns an
 * empty string. Callback dispatch is inherited unchanged from ThirdPlatform.onSDKCallBack.
 */
using UnityEngine;

public class ThirdPlatformForIOS : ThirdPlatform
{

    public override int processSDKVersionUpdate() {
        return 0;
    }

    public override void processSDKLogin(string _loginCallBack) {
    }
    public override void processSDKReLogin(int isSwitchAccount) {

    }
    public override void processGameRetureLoginScreen() {
    }





    public override void processEnterGame(string accountMSG) {
    }

    public override int processGameLogout() {
        return 0;
    }
    public override int getSDKUserCenterAmount() {
        return 0;
    }
    public override void processSDKUserCenterForIndex(int index) {
    }

    public override int getIsOpenPlatformScreen(string payMSG) {
        return 0;
    }
    public override void processPlatformPay(string payMSG) {

    }
    public override void processExitGame() {
        
    }
    public override void statisticalInterface(string statisticalStr) {

    }
    public override void getSDKConfig(string configStr) {

    }
    /// <summary>
    /// Returns string.Empty, not null, the same as the base method, so callers need no null check.
    /// </summary>
    public override string getSDKConfigInfo(string configStr) {

        return string.Empty;
    }


    public override void pushLocalNotification(string content) {
            
    }

}
