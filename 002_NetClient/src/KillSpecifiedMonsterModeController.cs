using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage rule "kill the specified monsters": the stage lists the actor ids to kill in TargetIDs
/// (an id listed twice must die twice); DealWithMobDeath counts a death and tells when the last
/// one has fallen.
/// </summary>
public class KillSpecifiedMonsterModeController : MonoBehaviour
{
    private List<int> remainingIds = new List<int>();
    private bool isOver = false;

    public void Init(StageData _stageData)
    {
        remainingIds.Clear();
        remainingIds.AddRange(_stageData.TargetIDs);
        isOver = false;
    }

    /// <summary>
    /// True once, for the death that leaves no listed monster alive.
    /// </summary>
    public bool DealWithMobDeath(int _actorId)
    {
        if (isOver || !remainingIds.Remove(_actorId))
        {
            return false;
        }
        if (remainingIds.Count == 0)
        {
            isOver = true;
            return true;
        }
        return false;
    }
}
