/*
 * Shows and hides the network waiting indicator and rates connectivity. OpenWaitting cancels any
 * pending close and opens the indicator if it is not already open. CloseWaitting starts a 0.4
 * second real-time delay, and CountTimer, registered on the game timer by Init, closes the
 * indicator once the delay passes. CheckConnectStatus combines a Windows WinINet connection query
 * with pings.
 */
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UnityEngine;

public class WaitingLink : Singleton<WaitingLink>, INetWaitingWin
{
    private const int INTERNET_CONNECTION_MODEM = 1;

    private const int INTERNET_CONNECTION_LAN = 2;

    /// <summary>
    /// Real-time deadline for the pending close.
    /// </summary>
    private float netLinkTimer;

    /// <summary>
    /// True while a close is pending or done; OpenWaitting clears it.
    /// </summary>
    private bool checkTime;

    private float lastOpTime;

    private int lastOpFc;

    [DllImport("winInet.dll", EntryPoint = "InternetGetConnectedState")]
    private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

    private int i_res = -1;

    public void Init()
    {
        GameTimer.Instance.UpdateCallBack.Add(CountTimer);
    }

    private void StartNetLinkHint(int _res)
    {
        if (!Singleton<UIWindowController>.Instance.isWaittingLinkeOpened())
        {
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
            Singleton<UIWindowController>.Instance.OpenWaittingLink();
        }
    }

    private void EndNetLinkHint(int _i_res)
    {
        if (Singleton<UIWindowController>.Instance.isWaittingLinkeOpened())
        {
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
            Singleton<UIWindowController>.Instance.CloseWaittingLink();
        }
    }

    public void OpenWaitting(int _res)
    {
        checkTime = false;
        StartNetLinkHint(_res);
    }

    public void CloseWaitting(int _res)
    {
        // Only the first close of a series sets the deadline, so repeats do not push it back.
        // Closes at 10.0 and 10.2 s still end the hint just after 10.4 s.
        if (!checkTime)
        {
            netLinkTimer = Time.realtimeSinceStartup + 0.4f;
        }
        i_res = _res;
        checkTime = true;
    }

    private void CountTimer(float _deltime)
    {
        // checkTime stays set after closing, so this fires every tick. EndNetLinkHint does nothing
        // once the window is closed.
        if (checkTime && !(Time.realtimeSinceStartup <= netLinkTimer))
        {
            EndNetLinkHint(i_res);
        }
    }

    /// <summary>
    /// State 0 means no local connection. State 1 means every host answered or under 90% failed,
    /// and 2 covers the rest. With 10 hosts, 8 failures give 0.8 and state 1, while 9 failures give
    /// 0.9 and state 2. An empty url array gives state 1.
    /// </summary>
    public static void CheckConnectStatus(string[] urls, out int _state)
    {
        int errorCount = 0;
        if (!LocalConnectionStatus())
        {
            _state = 0;
        }
        else if (MyPing(urls, out errorCount))
        {
            _state = 1;
        }
        else if (errorCount / (double)urls.Length < 0.9f)
        {
            _state = 1;
        }
        else
        {
            _state = 2;
        }
    }

    private static bool LocalConnectionStatus()
    {
        bool result = true;
        int dwFlag = 0;
        // The result is false only when the native query fails; the modem and LAN checks both
        // leave it true.
        if (!InternetGetConnectedState(ref dwFlag, 0))
        {
            result = false;
        }
        else if ((dwFlag & 1) != 0)
        {
            result = true;
        }
        else if ((dwFlag & 2) != 0)
        {
            result = true;
        }
        return result;
    }

    public static bool MyPing(string[] urls, out int errorCount)
    {
        bool result = true;
        errorCount = 0;
        // Hosts are pinged one after another with blocking Send calls. Any exception marks every
        // host as failed.
        System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
        errorCount = 0;
        try
        {
            for (int i = 0; i < urls.Length; i++)
            {
                PingReply pingReply = ping.Send(urls[i]);
                if (pingReply.Status != IPStatus.Success)
                {
                    result = false;
                    errorCount++;
                }
                CatDebugger.Log("Ping " + urls[i] + "    " + pingReply.Status.ToString());
            }
            return result;
        }
        catch
        {
            result = false;
            errorCount = urls.Length;
            return result;
        }
    }
}
