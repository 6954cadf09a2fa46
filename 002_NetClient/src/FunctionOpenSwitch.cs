/*
 * Shows or hides its GameObject depending on whether a function id is open on the current
 * platform. On enable it checks the platform, reads the open flag and, when CharacterMgr exists,
 * subscribes to the team level so visibility follows both the flag and the required level. The
 * subscription is disposed on the next enable or on destroy, and any exception during the check
 * hides the object.
 */
using UnityEngine;
using System;
using UniRx;

public class FunctionOpenSwitch : MonoBehaviour
{
    [SerializeField]
    private Platform m_Platform = Platform.All;

    public Platform platform
    {
        get { return m_Platform; }
        set { m_Platform = value; }
    }

    [SerializeField]
    private int m_FunctionId;
    public int functionId
    {
        get { return m_FunctionId; }
    }
    /// <summary>
    /// 功能否已经开启
    /// </summary>
    private bool open = false;
    private IDisposable subscribe;
    private void OnEnable()
    {
        bool isAndroid = DefineUtily.IsANDROID();
        bool isIOS = DefineUtily.IsIPHONE();

        bool current = false;
        switch (platform)
        {
            case Platform.All:
                current = true;
                break;
            case Platform.Andriod:
                current = isAndroid;
                break;
            case Platform.IOS:
                current = isIOS;
                break;
        }

        if (current)
        {
            try
            {
                // open is read once per enable; later level changes do not re-read it.
                open = RefFunctionOpen.IsFunctionOpen(functionId);
                if (Singleton<CharacterMgr>.Instance != null)
                {
                    if (subscribe != null)
                    {
                        // Disposing the old subscription first keeps repeated enables from
                        // stacking handlers.
                        subscribe.Dispose();
                    }
                    subscribe = Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x));
                }
                else
                {
                    this.gameObject.SetActive(open);
                }
            }
            catch (Exception e)
            {
                CatDebugger.Log(e);
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            // A hidden object gets no further OnEnable until something else activates it.
            this.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (subscribe != null)
        {
            subscribe.Dispose();
        }
    }

    private void OnTeamLevelChange(int _level)
    {
        int _teamLevel = RefFunctionOpen.GetRefData(functionId).TeamLevelNeed;
        // Uses TeamLevel.Value rather than the pushed _level: with a need of 20 at level 19 the
        // object stays hidden even when open is true.
        this.gameObject.SetActive(open && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= _teamLevel);
    }

    public enum Platform
    {
        All = 0,
        Andriod = 1,
        IOS = 2,
    }
}
