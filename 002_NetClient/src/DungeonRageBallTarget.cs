/*
 * Singleton endpoint for rage energy balls; PlayEffect fires its serialized UI effect.
 */
using UnityEngine;

public class DungeonRageBallTarget : SingletonMonoBehaviour<DungeonRageBallTarget>
{
    [SerializeField] UIEffectTrigger effectTrigger;

    public void PlayEffect()
    {
        effectTrigger.PlayEffect();
    }
}
