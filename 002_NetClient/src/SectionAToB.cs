/*
 * When any collider enters this trigger, builds a background load request for the current main
 * scene with the _whole suffix and PartA and PartB, and runs StageMgr.LoadSceneBg as a coroutine.
 */
using UnityEngine;

public class SectionAToB : MonoBehaviour
{
    public int PartA;
    public int PartB;

    private void OnTriggerEnter(Collider _other)
    {
        LoadSceneBgParamter param = new LoadSceneBgParamter(
                                                Singleton<StageMgr>.Instance.SceneMainName,
                                                "_whole",
                                                PartA, PartB);
        CoDelegator.Coroutine(Singleton<StageMgr>.Instance.LoadSceneBg(param));
    }
}
