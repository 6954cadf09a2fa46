using System.Collections.Generic;

/// <summary>
/// The back key (Escape). Open windows and other views that handle it are kept as a stack, the
/// last added on top. RollBack offers the key to the top handler first; a handler that returns
/// false passes it on to the one below. A jump to a feature (QuicklySkipProcessor) records first
/// where the player was, and after the target opens adds a handler on top that brings the player
/// back there.
/// </summary>
public class RollBackKeyMgr : Singleton<RollBackKeyMgr>
{
    /// <summary>
    /// Brings the player back to the place recorded before a jump.
    /// </summary>
    private class QuicklySkipEscapeHandler : IEscapeClickHandler
    {
        public bool OnEscapeClick()
        {
            return Singleton<RollBackKeyMgr>.Instance.ReturnFromQuicklySkip();
        }
    }

    private List<IEscapeClickHandler> handlerList = new List<IEscapeClickHandler>();

    private QuicklySkipEscapeHandler quicklySkipHandler = new QuicklySkipEscapeHandler();

    private bool hasQuicklySkipRecord = false;
    private MainStageAreaType recordArea;
    private BuildingType recordBuilding;
    private List<string> recordWindows = new List<string>();

    /// <summary>
    /// Puts the handler on top; one already in the stack moves to the top.
    /// </summary>
    public void TryAddEscapeHandler(IEscapeClickHandler _handler)
    {
        if (_handler == null)
        {
            return;
        }
        handlerList.Remove(_handler);
        handlerList.Add(_handler);
    }

    public void TryRemoveEscapeHandler(IEscapeClickHandler _handler)
    {
        handlerList.Remove(_handler);
    }

    /// <summary>
    /// The back key: handlers from the top down until one takes it. With none taking it, on
    /// builds whose platform has its own exit box, that box is shown.
    /// </summary>
    public void RollBack()
    {
        // Handlers may close windows and so leave the stack while it is walked.
        for (int i = handlerList.Count - 1; i >= 0; i--)
        {
            if (i >= handlerList.Count)
            {
                continue;
            }
            if (handlerList[i].OnEscapeClick())
            {
                return;
            }
        }
        ShowPlatformExitBox();
    }

    /// <summary>
    /// The back key while a guide runs: the guided windows stay as they are; only with nothing
    /// open is the platform's exit box offered.
    /// </summary>
    public void GuideRollBack()
    {
        if (handlerList.Count == 0)
        {
            ShowPlatformExitBox();
        }
    }

    /// <summary>
    /// Records where the player is before a jump: the main stage area and the open windows.
    /// _building is the building the jump will look at, so coming back stops looking at it.
    /// </summary>
    public void RecordQuicklySkip(BuildingType _building)
    {
        hasQuicklySkipRecord = true;
        recordArea = MainStageAreaConverter.CurrentMainStageArea;
        recordBuilding = _building;
        List<string> opened = null;
        Singleton<UIWindowController>.Instance.TryGetActivedWindowList(out opened);
        recordWindows = opened ?? new List<string>();
    }

    /// <summary>
    /// After a jump's target opened: the back key now returns to the recorded place. Without a
    /// record nothing is added.
    /// </summary>
    public void TryAddQuicklySkipEscapeHandler()
    {
        if (!hasQuicklySkipRecord)
        {
            return;
        }
        TryAddEscapeHandler(quicklySkipHandler);
    }

    private bool ReturnFromQuicklySkip()
    {
        TryRemoveEscapeHandler(quicklySkipHandler);
        if (!hasQuicklySkipRecord)
        {
            return false;
        }
        hasQuicklySkipRecord = false;

        Singleton<UIWindowController>.Instance.CloseAllWindow();
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            if (recordBuilding != BuildingType.None && mainStage.MainCityPresent.viewingBuildingType == recordBuilding)
            {
                mainStage.MainCityPresent.StopLookAtBuildingImmediately(recordBuilding);
            }
            if (MainStageAreaConverter.CurrentMainStageArea != recordArea)
            {
                if (recordArea == MainStageAreaType.AirShip)
                {
                    mainStage.AreaConverter.ConvertToAirShipImmediately();
                }
                else
                {
                    mainStage.AreaConverter.ConvertToWorldMapImmediately();
                }
            }
        }
        for (int i = 0; i < recordWindows.Count; i++)
        {
            if (recordWindows[i] == "ShortCutWin")
            {
                OpenChallengeList();
                continue;
            }
            if (recordWindows[i] == "LuckDrawWin")
            {
                // The draw window reads its biz as it opens, as the hero hall gives it.
                Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", new LuckDrawBiz(Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>().GetLuckDrawData()));
                continue;
            }
            Singleton<UIWindowController>.Instance.OpenWindow(recordWindows[i]);
        }
        recordWindows = new List<string>();
        return true;
    }

    /// <summary>
    /// The challenge list (ShortCutWin) shows the server's daily counts in its biz, so it opens as
    /// the main window's challenge button opens it: on the reply to DailyPlayChallengeQuery.
    /// </summary>
    private void OpenChallengeList()
    {
        NetClient.ProtoSend send = new NetClient.ProtoSend(
            NetClient.OutCodes.DailyPlayChallengeQuery,
            NetClient.MessageType.Request,
            122,
            new NetClient.DailyPlayChallengeQuery(),
            true);
        NetClient.LogicSession.Instance.Send(send, (_send, _callBack) =>
        {
            if (_callBack.InCode == NetClient.InCodes.DailyPlayChallengeQueryOk)
            {
                NetClient.DailyPlayChallengeQueryOk ok = new NetClient.DailyPlayChallengeQueryOk();
                _callBack.UnPack<NetClient.DailyPlayChallengeQueryOk>(ok);
                Singleton<UIWindowController>.Instance.OpenWindow("ShortCutWin", new ShortCutWinBiz(ok._challenge_info));
            }
        });
    }

    /// <summary>
    /// Platforms whose store requires it show their own exit box for the back key.
    /// </summary>
    private void ShowPlatformExitBox()
    {
        if (Singleton<ThirdPlatformManager>.Instance.IsHaveSDKExitBox())
        {
            Singleton<ThirdPlatformManager>.Instance.processExitGame();
        }
    }
}
