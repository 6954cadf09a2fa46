/*
 * Queues buff and debuff tips for each actor so that tips on the same actor appear at least an
 * interval apart, then spawns them from two pools. RequireHeadUpNotice stamps each tip with its
 * show time and appends it to that actor's list. UpdateCallBack, registered with GameTimer in
 * Init, shows at most one due tip per actor each tick and drops empty lists and dead actors. Init
 * must run before use, and UnInit unregisters the callback and clears every queue, pool and cached
 * prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadUpNoticeMgr : Singleton<HeadUpNoticeMgr> {
    private class TipCtrl {
        public float ShowTime;
        public string Content = string.Empty;
        public bool isBuff = true;

        public TipCtrl(float _time, string _content, bool _isBuff) {
            ShowTime = _time;
            Content = _content;
            isBuff = _isBuff;
        }
    }
    private float offsetY;
    private GameObject headUpNoticeBuff_Prefab;
    private GameObject headUpNoticeDeBuff_Prefab;
    private float interVal = 1f;

    private WidgetPool<HeadUpNotice> headUpNoTiceBuff_Pool = new WidgetPool<HeadUpNotice>(5);
    private WidgetPool<HeadUpNotice> headUpNoTiceDeBuff_Pool = new WidgetPool<HeadUpNotice>(5);

    private Dictionary<Actor, List<TipCtrl>> tipsDict = new Dictionary<Actor, List<TipCtrl>>();
    private Dictionary<Actor, float> lastShowTimeDict = new Dictionary<Actor, float>();
    private List<TipCtrl> tempList = new List<TipCtrl>();
    private List<Actor> removeList = new List<Actor>();

    public void Init() {
        offsetY = RefGeneral.GetFloatValue("HeadUpNoticeOffset", 0f);
        // Both the offset and the interval come from RefGeneral, with 0 passed as the second
        // argument.
        interVal = RefGeneral.GetFloatValue("HeadUpNoticeInterval", 0f);
        tipsDict = new Dictionary<Actor, List<TipCtrl>>();
        lastShowTimeDict = new Dictionary<Actor, float>();
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
        headUpNoticeBuff_Prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BuffHeadUpNotice", false, true);
        headUpNoticeDeBuff_Prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("DeBuffHeadUpNotice", false, true);
    }

    public void UnInit() {
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        ClearAll();
    }

    public void RequireHeadUpNotice(Actor _actor, string _content, bool _isBuff = false) {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode) {
            return;
        }

        float showTime;
        float lastTime = 0f;
        lastShowTimeDict.TryGetValue(_actor, out lastTime);
        // Worked example with interVal 1: last tip at 10.0 and a call at 10.3 gives showTime 11.0,
        // a second call right after gives 12.0, and a call at 15.0 shows at once. An actor seen
        // for the first time gets lastTime 0 from TryGetValue.
        if (lastTime + interVal < Time.time) {
            showTime = Time.time;
        } else {
            showTime = lastTime + interVal;
        }

        // Storing the scheduled time rather than the call time is what spaces out a burst of
        // calls.
        lastShowTimeDict[_actor] = showTime;
        List<TipCtrl> list = null;
        if (tipsDict.TryGetValue(_actor, out list)) {
            list.Add(new TipCtrl(showTime, _content, _isBuff));
        } else {
            List<TipCtrl> newList = new List<TipCtrl>();
            newList.Add(new TipCtrl(showTime, _content, _isBuff));
            tipsDict[_actor] = newList;
        }
    }

    public void Recyle(HeadUpNotice _notice, bool _isBuff) {
        if (_isBuff) {
            headUpNoTiceBuff_Pool.Recycle(_notice, false);
        } else {
            headUpNoTiceDeBuff_Pool.Recycle(_notice, false);
        }
    }


    private void UpdateCallBack(float _deltaTime) {
        TipCtrl item = null;
        removeList.Clear();
        // Dead actors and emptied lists go into removeList and are removed after the loop, because
        // removing from tipsDict while enumerating its keys would throw.
        foreach (var key in tipsDict.Keys) {

            if (null == key) {
                continue;
            }
            if (key.ActorData.IsDead()) {
                removeList.Add(key);
                continue;
            }

            tempList = tipsDict[key];
            if (tempList.Count < 1) {
                continue;
            }
            item = tempList[0];
            // Only the head of each list is checked, so at most one tip per actor is shown per
            // tick.
            if (item.ShowTime < Time.time) {
                ShowAnTip(key, item.Content, item.isBuff);
                tempList.Remove(item);
                if (tempList.Count == 0) {
                    removeList.Add(key);
                }
            }
        }
        for (int i = 0; i < removeList.Count; i++) {
            tipsDict.Remove(removeList[i]);
        }
    }


    private void ShowAnTip(Actor _actor, string _content, bool _isBuff) {
        HeadUpNotice notice = null;
        if (_isBuff) {
            // The prefab is reloaded here when ClearAll has nulled it. If it is still missing,
            // this is only logged and the pool request goes ahead.
            if (null == headUpNoticeBuff_Prefab) {
                headUpNoticeBuff_Prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BuffHeadUpNotice", false, true);
            }
            if (null == headUpNoticeBuff_Prefab) {
                CatDebugger.Log(string.Format("It does not exist <color=yellow>BuffHeadUpNotice</color> !"));
            }
            notice = UI3DWidgetManager.Require<HeadUpNotice>(headUpNoTiceBuff_Pool, headUpNoticeBuff_Prefab);
        } else {
            if (null == headUpNoticeDeBuff_Prefab) {
                headUpNoticeDeBuff_Prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("DeBuffHeadUpNotice", false, true);
            }
            if (null == headUpNoticeDeBuff_Prefab) {
                CatDebugger.Log(string.Format("It does not exist <color=yellow>DeBuffHeadUpNotice</color> !"));
            }
            notice = UI3DWidgetManager.Require<HeadUpNotice>(headUpNoTiceDeBuff_Pool, headUpNoticeDeBuff_Prefab);
        }
        if (null == notice) {
            return;
        }
        // The spawn point is the actor's mount point raised by offsetY in world space, and
        // HeadUpNotice converts it to canvas space.
        Vector3 pos = _actor.MountPoint.transform.position + new Vector3(0, offsetY, 0);
        notice.StartUp(_actor, _content, _isBuff, pos);
    }


    public void ClearAll() {
        tipsDict.Clear();
        lastShowTimeDict.Clear();
        tempList.Clear();
        removeList.Clear();
        headUpNoTiceBuff_Pool.Clear();
        headUpNoTiceDeBuff_Pool.Clear();
        // Nulling the prefabs makes ShowAnTip load them again on next use.
        headUpNoticeBuff_Prefab = null;
        headUpNoticeDeBuff_Prefab = null;
    }   
}
