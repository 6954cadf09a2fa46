/*
 * Activity building model whose red dot is lit only when the building is unlocked and either
 * upgradable or flagged by a message.
 */
using NetClient;
using UniRx;

/// <summary>
/// Activity hall.
/// 活动建筑物
/// </summary>
public class ActivityHall : UnStableBuilding
{
    public ActivityHall(BuildingData _bData) : base(_bData)
    {
    }

    ~ActivityHall()
    {

    }

    private void OnRedPointState(params object[] objs)
    {
        bool messageFlag = (bool)objs[0];
        redpointState.Value = isUnLocked && (upgradable.Value || messageFlag);
    }
}
