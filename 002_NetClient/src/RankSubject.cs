/// <summary>
/// Handles a rank building tap. It queries the power rank, and the callback opens the general rank
/// window for power rank.
/// </summary>
public interface IRank
{
}

public class RankSubject : IBuildingHandle, IRank
{
    public void Execute(BuildingBase _building)
    {
        IGeneralRank iGeneralRank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();

        iGeneralRank.QueryPowerrank(QueryPowerrankCallBack);
    }

    private void QueryPowerrankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            // This is checked when the reply arrives. The window opens only on the main stage,
            // with no building being viewed and the activity window not open.
            if (stage != null && stage.MainCityPresent.viewingBuildingType == BuildingType.None
                && !Singleton<UIWindowController>.Instance.IsWindowOpened(WindowName.ActivityWin.ToString()))
            {
                GeneralRankBiz biz = new GeneralRankBiz(GeneralRankType.PowerRank);

                Singleton<UIWindowController>.Instance.OpenWindow(WindowName.GeneralRankWin.ToString(), biz);
            }
        }
    }
}
