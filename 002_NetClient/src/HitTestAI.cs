/*
 * Runs a repeated hit test. A GUI button starts a coroutine loop that runs up to hitTestCount
 * trials, one at a time. Each trial puts the SkillEffectTester's actor back at the origin, sends
 * "RePlay", waits until Enemy_Hited marks a hit, and then waits one more second. The testing flag
 * is shared by the loop and the trials, so a new trial starts only after the last one has cleared
 * it.
 */
using System.Collections;
using UnityEngine;

public class HitTestAI : MonoBehaviour
{
    public int hitTestCount = 1000;
    public int hitedCount;

    private SkillEffectTester skillEffectTester;
    private bool hitted;
    private bool testing;
    private Vector3 BeginPos = Vector3.zero;

	void Start()
	{	

	}

	void Update()
	{
		
	}

    private void OnGUI()
    {
        if (GUI.Button(new Rect(50, 100, 100, 20), "开始测试"))
        {
            hitedCount = 0;
            testing = false;
            // Stopping the running loop by name lets a second press restart the count from zero.
            StopCoroutine("AutoTest");
            StartCoroutine("AutoTest");
        }
    }

    private IEnumerator AutoTest()
    {
        int i = 0;
        while (i < hitTestCount)
        {
            if (!testing)
            {
                StartCoroutine("HitTest");
                // i counts trials started, not hits, so the loop ends after hitTestCount launches.
                i++;
            }
            yield return null;
        }
    }

    private IEnumerator HitTest()
    {
        testing = true;
        hitted = false;
        if (skillEffectTester == null)
        {
            skillEffectTester = GetComponent<SkillEffectTester>();
        }

        skillEffectTester.MainActor.position = BeginPos;

        // Waits one frame after moving the actor before the replay is triggered.
        yield return null;
        skillEffectTester.SendMessage("RePlay");

        // The trial stays open until Enemy_Hited is called.
        while (!hitted)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);

        skillEffectTester.MainActor.position = BeginPos;
        testing = false;
    }

    public void Enemy_Hited()
    {
        hitedCount++;
        CatDebugger.Log(string.Format("{0}/{1}", hitedCount, hitTestCount));
        hitted = true;
        // With the default of 1000, the warning fires once, on the 1000th hit.
        if (hitedCount == hitTestCount)
        {
            CatDebugger.LogWarning(string.Format("Attack count: {0}, hit count: {1}", hitTestCount, hitedCount));
        }
    }
}
