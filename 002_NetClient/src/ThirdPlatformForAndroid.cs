/*
 * Implements ThirdPlatform for Android by forwarding each call to a Java method of the same name
 * on the current Unity activity. Each method creates a new UnityPlayer class handle, reads its
 * static currentActivity, makes one JNI call and disposes both handles through nested using
 * blocks, so no Java reference outlives the call. Methods returning int or string use the typed
 * Call<T> form and hand the Java result straight back; the rest use the void form. Arguments pass
 * through unchanged, so the caller and the Java side decide any encoding, such as the config
 * strings TWJalriZoAPI builds.
 */
using UnityEngine;

/// <summary>
/// Android 調用安卓SDK, Ios 調用Ios SDK。
/// 说明:抽象类实现
/// </summary>
public class ThirdPlatformForAndroid : ThirdPlatform
{
    public override int processSDKVersionUpdate()
    {
        // Java method names are looked up by string at run time, so each must match exactly,
        // including spellings such as processGameRetureLoginScreen. A mismatch shows up only when
        // the call runs, not at build time.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Call<int> needs the Java method to return an int; that value is passed back
                // untouched.
                return jo.Call<int>("processSDKVersionUpdate");
            }
        }
    }
	
    public override void processSDKLogin(string _loginCallBack)
    {
        using( AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processSDKLogin", _loginCallBack);
            }
        }
    }


    public override void processSDKReLogin(int isSwitchAccount)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The argument goes over as a Java int, so the Java method must take an int
                // parameter rather than a boolean.
                jo.Call("processSDKReLogin", isSwitchAccount);
            }
        }
    }

    public override void processGameRetureLoginScreen()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processGameRetureLoginScreen");
            }
        }
    }

    public override void processEnterGame(string accountMSG)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processEnterGame", accountMSG);
            }
        }
    }

    public override int processGameLogout()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return jo.Call<int>("processGameLogout");
            }
        }
    }

    public override int getSDKUserCenterAmount()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return jo.Call<int>("getSDKUserCenterAmount");
            }
        }
    }

    public override void processSDKUserCenterForIndex(int index)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processSDKUserCenterForIndex", index);
            }
        }
    }

    public override int getIsOpenPlatformScreen(string payMSG)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Takes the same kind of payMSG string as processPlatformPay, but only returns an
                // int reply instead of starting a payment.
                return jo.Call<int>("getIsOpenPlatformScreen", payMSG);
            }
        }
    }

    public override void processPlatformPay(string payMSG)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processPlatformPay", payMSG);
            }
        }
    }

    public override void processExitGame()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("processExitGame");
            }
        }
    }

    public override void statisticalInterface(string statisticalStr)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("statisticalInterface", statisticalStr);
            }
        }
    }

    public override void getSDKConfig(string configStr)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Void counterpart of getSDKConfigInfo: it takes the same argument, but any Java
                // return value is not read.
                jo.Call("getSDKConfig", configStr);
            }
        }
    }

    /// <summary>
    /// This is the only synchronous string query. TWJalriZoAPI routes every request through it and
    /// reads the returned string directly. A Java null comes back as a null string.
    /// </summary>
    public override string getSDKConfigInfo(string configStr)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Call<string> maps the Java string result to a C# string and returns it directly
                // to ThirdPlatformManager.
                return jo.Call<string>("getSDKConfigInfo", configStr);
            }
        }
    }

    public override void pushLocalNotification(string content)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("pushLocalNotification", content);
            }
        }
    }
	
}
