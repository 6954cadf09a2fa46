/// <summary>
/// What a net stage sets for the whole stage: its RefNetBattleSeting row.
/// </summary>
public class StageGlobeParam
{
    public RefNetBattleSeting Setting;

    public StageGlobeParam(RefNetBattleSeting _setting)
    {
        Setting = _setting;
    }
}
