/*
 * MonoBehaviour whose three parameterless methods each only log their own name through
 * CatDebugger.
 */
using UnityEngine;

public class OnCastGlobalSkill : MonoBehaviour {

    void OnCastGlobalSkillEvent()
    {
        CatDebugger.Log("OnCastGlobalSkillEvent");
    }

    void OnCastSecondEffect()
    {
        CatDebugger.Log("OnCastSecondEffect");
    }

    void OnCreateBoat()
    {
        CatDebugger.Log("OnCreateBoat");
    }
}
