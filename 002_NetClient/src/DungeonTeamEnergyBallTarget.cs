/*
 * Singleton endpoint for team energy balls; PlayEffect fires its serialized UI effect.
 */
using UnityEngine;

public class DungeonTeamEnergyBallTarget : SingletonMonoBehaviour<DungeonTeamEnergyBallTarget>
{
    [SerializeField] UIEffectTrigger effectTrigger;

    public void PlayEffect()
    {
        effectTrigger.PlayEffect();
    }
}
