/*
 * Shows actors as markers on a minimap. Once the biz is attached, it computes the map scale and
 * places one marker prefab for each actor the biz already holds. While the window is open, it adds
 * markers for actors announced by UGCActorCreated messages. Each marker's prefab is picked from
 * the actor type and its Refdata.ifMap flag, parented under the Go_Map child, and positioned by
 * converting the actor's map position. Closing unregisters the handler and clears the biz's actor
 * dictionary.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UGCMapWin : UIBaseWindow
{
    /// <summary>
    /// Both map fields point at the Go_Map child: the RectTransform supplies the rect used for
    /// scaling, and the GameObject is the parent of every marker.
    /// </summary>
    private RectTransform mRectMap;
    private GameObject mGoMap;
    private UGCMapBiz mUGCMapBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mRectMap = UGUITool.GetChildControl<RectTransform>(this.gameObject, "Go_Map");
        mGoMap = this.transform.Find("Go_Map").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        MsgSender.RegisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
        mUGCMapBiz.ClearUGCMapActorInfoDict();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The scale step runs before InitWin, so it comes before the position conversion done for
        // each initial marker.
        CatMathUtil.CalcWorldMapToMinScale(CatMathUtil.ugcWorldMapRect, mRectMap.rect);
        mUGCMapBiz = windowBiz as UGCMapBiz;
        InitWin();
    }

    private void InitWin()
    {
        // Every actor in every type list gets a marker; types without a prefab name are skipped
        // inside CreateActorInfoCtrl.
        Dictionary<UGCActorType, List<ActorInfo>> tmpPlayerInfoDict = mUGCMapBiz.GetUGCMapActorInfoDict();
        var tmpEnumerator = tmpPlayerInfoDict.GetEnumerator();
        while (tmpEnumerator.MoveNext())
        {
            var tmpCurrent = tmpEnumerator.Current;
            for (int i = 0; i < tmpCurrent.Value.Count; i++)
            {
                CreateActorInfoCtrl(tmpCurrent.Key, tmpCurrent.Value[i]);
            }
        }
    }

    private void OnActorInfoCreated(params object[] objs)
    {
        // The message carries the actor type as a boxed int in slot 0 and the ActorInfo in slot 1.
        UGCActorType tmpUGCActorType = (UGCActorType)(int)objs[0];
        ActorInfo tmpActorInfo = (ActorInfo)objs[1];
        CreateActorInfoCtrl(tmpUGCActorType, tmpActorInfo);
    }

    private void CreateActorInfoCtrl(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        string tmpPrefabName = GetUGCPrefabName(ugcActorType, actorInfo);
        // Actor types not handled in GetUGCPrefabName yield an empty name, so no marker is created
        // for them.
        if (string.IsNullOrEmpty(tmpPrefabName))
        {
            return;
        }
        GameObject tmpObject = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(tmpPrefabName, false, true);
        GameObject tmpGo = Instantiate(tmpObject);
        // The instance's own local position, rotation and scale are passed so parenting keeps
        // them; the final position is set at the end.
        UGUITool.SetParentEx(mGoMap.transform, tmpGo.transform, tmpGo.transform.localPosition,
             tmpGo.transform.localRotation, tmpGo.transform.localScale);
        tmpGo.SetActive(true);
        UGCMapItemCtrl tmpItem = tmpGo.GetComponent<UGCMapItemCtrl>();
        tmpItem.InitCtrl(actorInfo, null);
        tmpGo.GetComponent<RectTransform>().localPosition = CatMathUtil.ConvertUGCMapPointToMinMap(actorInfo.Position);
    }

    private string GetUGCPrefabName(UGCActorType ugcActorType, ActorInfo actorInfo)
    {
        string tmpResult = string.Empty;
        // A UGCActorDefMonster whose Refdata.ifMap is false maps to Go_UGCRedSoldier, and an
        // attacking player always maps to Go_UGCTeammate.
        switch (ugcActorType)
        {
            case UGCActorType.UGCActorAtkPlayer:
            tmpResult = "Go_UGCTeammate";
                break;
            case UGCActorType.UGCActorAtkMonster:
                if(actorInfo.Refdata.ifMap)
                {
                    tmpResult = "Go_UGCBlueBoss";
                }else
                {
                    tmpResult = "Go_UGCBlueSoldier";
                }
                break;
            case UGCActorType.UGCActorDefMonster:
                if (actorInfo.Refdata.ifMap)
                {
                    tmpResult = "Go_UGCMonster";
                }
                else
                {
                    tmpResult = "Go_UGCRedSoldier";
                }
                break;
        }
        return tmpResult;
    }
}
