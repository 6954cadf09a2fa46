/*
 * Holds one produce building's collect state: a reactive stored amount, a timer field reset on
 * collect, and a permit flag recomputed on every team-level change against the level-1 rank's
 * team-level requirement.
 */
using UniRx;

public class ProduceData
{
    public int BuildingId;
    public bool IsPermit;
    public float POTtime;


    public ProduceData(int _buildingId)
    {
        this.BuildingId = _buildingId;
        POTtime = 0f;
        this.ACapacity = new ReactiveProperty<float>(0f);
        // TeamLevel pushes its current value at subscribe, so IsPermit is already set when
        // construction ends.
        Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => this.OnTeamLevelChange(x));
    }

    public ReactiveProperty<float> ACapacity { get; private set; }

    private void OnTeamLevelChange(int _teamLevel)
    {
        RefNormalBuildingRank rank = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(BuildingId, 1));
        if (_teamLevel < rank.TeamLevelNeed)
            this.IsPermit = false;
        else
            this.IsPermit = true;
    }
}
