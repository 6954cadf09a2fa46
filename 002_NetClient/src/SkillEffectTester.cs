/*
 * Finds the object named OrbitCameraCtrl and takes its camera's trace target as MainActor. It then
 * waits for reference data to finish loading, plus 0.2 seconds, before adding a DungeonDefine
 * component.
 */
using UnityEngine;
using System.Collections;

public class SkillEffectTester : MonoBehaviour
{
    public Transform MainActor;

    void Start()
    {
        GameObject list = GameObject.Find("OrbitCameraCtrl");
        if (list != null)
            MainActor = list.GetComponent<OrbitFollowCameraCtrl>().traceTarget;

        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        Singleton<RefDataMgr>.Instance.Init();
        // Polls once per frame until the reference data flags itself as loaded.
        while (!Singleton<RefDataMgr>.Instance.refdata_Loaded)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);

        this.gameObject.AddComponent<DungeonDefine>();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    void Update()
    {
    }


}
