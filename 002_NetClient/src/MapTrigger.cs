using UnityEngine;

/// <summary>
/// Trigger volume of a dungeon progress. When the controlled hero walks (or dashes) into it and
/// the progresses before it have passed, it fires once: its collider turns off, the stage makes
/// its progress the current one and starts it (spawning its monsters and running its enter
/// events). A conveyor trigger also carries the hero to targetPosition.
/// </summary>
public class MapTrigger : MonoBehaviour
{
    public MapTriggerType triggerType;
    public Vector3 targetPosition;
    public int dungeonProgressId;
    public TriggerData triggerData;
    /// <summary>Set by the stage that places the trigger; not part of the prefab.</summary>
    [System.NonSerialized]
    public DungeonStage currentStage;

    private bool triggered = false;

    void OnTriggerEnter(Collider other)
    {
        Actor actor = other.GetComponent<Actor>();
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (actor != null && actor == mainHero)
        {
            DoTriggerEnter();
        }
    }

    public void DoTriggerEnter()
    {
        if (triggered || currentStage == null)
        {
            return;
        }
        DungeonProgress progress;
        if (!currentStage.ProgressMgrDic.TryGetValue(dungeonProgressId, out progress))
        {
            return;
        }
        if (!currentStage.IsDungeonProgressCanOpen(dungeonProgressId))
        {
            return;
        }

        triggered = true;
        if (collider != null)
        {
            collider.enabled = false;
        }
        currentStage.OpenDungeonProgress(dungeonProgressId);
        currentStage.StartCoroutine(progress.SetEnable());

        if (triggerType == MapTriggerType.Conveyor)
        {
            Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (mainHero != null)
            {
                mainHero.Position = targetPosition;
            }
        }
    }
}
