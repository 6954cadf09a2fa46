/*
 * Switches the game language: Begin runs a coroutine through CoDelegator that closes the welcome
 * window and shows the uncompress window when downloads are pending, or the loading window
 * otherwise. It polls the DownloadAssetBundleMgr counters each frame until all processing is done,
 * then swaps FMOD voice banks, records the new language in LanguageSelectedWin and reloads
 * language data. That reload's callback starts a second coroutine that returns to the login
 * windows or hands back to the platform login.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 切换语言
/// </summary>
public class MultilLanguageSwitchBehavior
{
    private string language;
    public MultilLanguageSwitchBehavior(string _language)
    {
        this.language = _language;
    }

    public void Begin()
    {
        CoDelegator.Coroutine(DownLoadMultilLanguageAsset(language));
    }

    /// <summary>
    /// 下载语言资源
    /// </summary>
    /// <returns></returns>
    IEnumerator DownLoadMultilLanguageAsset(string _language)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("WelComeWin");
        //next to download and uncompress
        bool needDownLoad = Singleton<DownloadAssetBundleMgr>.Instance.DownloadTotalCount > 0;
        if (needDownLoad)
        {
            Singleton<UIWindowController>.Instance.OpenUncompressWindow();

            UncompressWin.SetShowTip(true);
            UncompressWin.SetTipInfo(GameMessage.GetLang("ResourceUpdateTip"));
            UncompressWin.SetClientVersion(Config.GetConfig().version);
            UncompressWin.SetResourceVersion(Singleton<AssetVersionMgr>.Instance.resVersion);
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("LoadingWin");
            WinMsg.SendMsg(WinMsgType.LoadResource, 0);
        }


        // Loops until every processed item is done. Once downloads are complete the window shows
        // unpacking; before that, progress is completed over total, e.g. 3 of 12 gives 0.25, and
        // speed shows only after RemoteFile.gStartTickcount is set.
        while (Singleton<DownloadAssetBundleMgr>.Instance.ProcessTotalCount > Singleton<DownloadAssetBundleMgr>.Instance.ProcessCompleteCount)
        {
            if (Singleton<DownloadAssetBundleMgr>.Instance.DownloadTotalCount > 0)
            {
                if (Singleton<DownloadAssetBundleMgr>.Instance.DownloadTotalCount == Singleton<DownloadAssetBundleMgr>.Instance.DownloadCompleteCount)
                {
                    UncompressWin.SetDownloadSpeedInfo(string.Empty, false);
                    UncompressWin.SetTipInfo(GameMessage.GetLang("unpacking"));
                }
                else
                {
                    Singleton<DownloadAssetBundleMgr>.Instance.Progress = (float)Singleton<DownloadAssetBundleMgr>.Instance.ProcessCompleteCount / Singleton<DownloadAssetBundleMgr>.Instance.ProcessTotalCount;
                    if (RemoteFile.gStartTickcount != 0)
                    {
                        UncompressWin.SetDownloadSpeedInfo(RemoteFile.DownloadSpeed, true);
                    }
                }
            }
            else
            {
                UncompressWin.SetDownloadSpeedInfo(string.Empty, false);
            }
            yield return null;
        }

        // Read before currentLanguageType is overwritten below, so it belongs to the old language;
        // it is then recomputed from the new one for LoadVictoryBank, while newVoicePrefix comes
        // from Config.
        string previousVoicePrefix = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
        string newVoicePrefix = VoiceConfig.GetVoice(Config.GetConfig().LanguageType);

        FMODBankManager.GetInstances().ClearMultilLanguageBank(previousVoicePrefix, newVoicePrefix);

        LanguageSelectedWin.currentLanguageType = _language;
        LanguageSelectedWin.isSwitchLanguageing = true;

        previousVoicePrefix = VoiceConfig.GetVoice(LanguageSelectedWin.currentLanguageType);
        FMODBankManager.GetInstances().LoadVictoryBank(previousVoicePrefix, newVoicePrefix);

        Singleton<RefDataMgr>.Instance.InitLanguage(true, true, null, delegate()
        {
            CoDelegator.Coroutine(Co_WaitforInitLanguageRefdata());
        });
    }

    /// <summary>
    /// 等待语言表初始化完成后，回到选人界面
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_WaitforInitLanguageRefdata()
    {
        //如果是welcome界面的话
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.Login) {
            // On the login stage all windows are destroyed and progress 80 is sent, then a frame
            // passes before the loading window closes and the server and welcome windows reopen.
            Singleton<UIWindowController>.Instance.DestroyAllWin();
            WinMsg.SendMsg(WinMsgType.LoadResource, 80);
            yield return null;

            Singleton<UIWindowController>.Instance.CloseWindow("LoadingWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin");
            Singleton<UIWindowController>.Instance.OpenWindow("WelComeWin");
        }
        else
        {
            Singleton<ThirdPlatformManager>.Instance.onReturnGameLoginSceen();
        }
    }
}
