/*
 * Keeps two pools of energy-ball groups, one for rage and one for team energy, each built from a
 * UI prefab loaded on first request. Require takes an object from the pool and adds a
 * DungeonEnergyBallGroup if it lacks one. Recycle returns the object to its own pool.
 */
using UnityEngine;

public class DungeonEnergyPool
{
    static GameObject rageEnergyBallPrefab;
    static GameObject teamEnergyBallPrefab;

    static GameObjectPoolEx rageEnergyBallPool = new GameObjectPoolEx(10);
    static GameObjectPoolEx teamEnergyBallPool = new GameObjectPoolEx(10);

    public static DungeonEnergyBallGroup RequireRageBall()
    {
        DungeonEnergyBallGroup energyBall = null;

        if (rageEnergyBallPrefab == null)
        {
            rageEnergyBallPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("DungeonRageBall", false, true);
        }

        // The type is not set here, so rage groups keep the Rage value the component starts with.
        energyBall = UGUITool.AddMissingComponent<DungeonEnergyBallGroup>(rageEnergyBallPool.Require(null, rageEnergyBallPrefab, true));
        if (energyBall == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the DungeonRageBall！");
        }

        return energyBall;
    }

    public static DungeonEnergyBallGroup RequireTeamEnergyBall()
    {
        DungeonEnergyBallGroup energyBall = null;

        if (teamEnergyBallPrefab == null)
        {
            teamEnergyBallPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("DungeonTeamEnergyBall", false, true);
        }

        energyBall = UGUITool.AddMissingComponent<DungeonEnergyBallGroup>(teamEnergyBallPool.Require(null, teamEnergyBallPrefab, true));
        if (energyBall == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the DungeonTeamEnergyBall！");
            return null;
        }
        // Team groups must be marked explicitly because the component defaults to Rage.
        energyBall.energyType = DungeonEnergyBall.EnergyType.Team;

        return energyBall;
    }

    public static void RecycleTeamEnergyBall(GameObject _ball)
    {
        teamEnergyBallPool.Recycle(_ball, false);
    }

    public static void RecycleRageBall(GameObject _ball)
    {
        rageEnergyBallPool.Recycle(_ball, false);
    }
}
