using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the head-up buff icons: an icon taken off an actor is hidden and kept, and ClearAll
/// (run when asset bundles are unloaded between stages) destroys the kept ones.
/// </summary>
public static class HeadUpBuffCtrlMgr
{
    static List<HeadUpBuffCtrl> freeList = new List<HeadUpBuffCtrl>();

    public static void ReycleHeadUpBuffCtrl(HeadUpBuffCtrl _ctrl)
    {
        if (_ctrl == null || freeList.Contains(_ctrl))
        {
            return;
        }
        _ctrl.gameObject.SetActive(false);
        _ctrl.transform.SetParent(null);
        freeList.Add(_ctrl);
    }

    public static void ClearAll()
    {
        for (int i = 0; i < freeList.Count; i++)
        {
            if (freeList[i] != null)
            {
                Object.Destroy(freeList[i].gameObject);
            }
        }
        freeList.Clear();
    }
}
