/*
 * Fills a row of up to two candidate cells from a HeroCouple. The x Id goes to the first cell and
 * y to the second, and a cell whose Id is 0 or below is hidden. Errors during display or disposal
 * are logged with CatDebugger.Log instead of propagating.
 */
using System;
using UnityEngine;

/// <summary>
/// 武将布阵候选武将或其他武将显示格对子。
/// </summary>
public class HeroArrayCandidateCouple : MonoBehaviour
{
    /// <summary>
    /// 候选武将或其他武将显示格。
    /// </summary>
    [SerializeField]
    private HeroArrayCandidate[] candidates = new HeroArrayCandidate[0];

    /// <summary>
    /// 实例化或显示武将布阵候选武将或其他武将显示格对子。
    /// </summary>
    /// <param name="_heroCouple">实例化或显示的候选武将或其他武将。</param>
    /// <param name="_biz">武将布阵业务。</param>
    public void Display(HeroCouple _heroCouple, HeroArrayBiz _biz)
    {
        try
        {
            // For example, a couple of (12, 0) shows hero 12 in the first cell and hides the
            // second.
            if (_heroCouple.x > 0 && candidates.Length > 0)
            {
                candidates[0].gameObject.SetActive(true);
                candidates[0].Display(_heroCouple.x, _biz);
            }
            else
            {
                candidates[0].gameObject.SetActive(false);
            }

            if (_heroCouple.y > 0 && candidates.Length > 1)
            {
                candidates[1].gameObject.SetActive(true);
                candidates[1].Display(_heroCouple.y, _biz);
            }
            else
            {
                candidates[1].gameObject.SetActive(false);
            }
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }

    /// <summary>
    /// 释放资源。
    /// </summary>
    public void Dispose()
    {
        try
        {
            // Disposes each cell so that its button listeners and event subscription are removed.
            // An exception stops the loop at that cell and is logged.
            for (int i = 0; i < candidates.Length; i++)
            {
                var candidate = candidates[i];
                candidate.Dispose();
            }
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }
}
