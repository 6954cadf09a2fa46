/*
 * Rank list window with a button and checkmark for each registered rank type, here the duelist
 * type. On opening, it links each type's reactive selected flag from RankBiz to that type's
 * checkmark and makes each button request that type's detail. On closing, it closes the duelist
 * detail window and drops the button listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RankWin : UIBaseWindow {
    public static string WinName = "RankWin";

    private RankBiz biz;

    private Dictionary<RankType, Button> duelistBtnDic = new Dictionary<RankType, Button>();
    private Dictionary<RankType, GameObject> selectedImgDic = new Dictionary<RankType, GameObject>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        duelistBtnDic.Add(RankType.duelist, UGUITool.GetChildControl<Button>(gameObject, "Go_RankList/Go_ScrollRect/Go_Group/Btn_DuelistRank"));
        selectedImgDic.Add(RankType.duelist, transform.Find("Go_RankList/Go_ScrollRect/Go_Group/Btn_DuelistRank/Checkmark").gameObject);

    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        biz = windowBiz as RankBiz;

        foreach(var item in biz.RankDetailIsSelect)
        {
            RankType key = item.Key;
            var isSelect = biz.RankDetailIsSelect[key];
            GameObject go =null;
            // A flag with no registered checkmark is only logged.
            if (selectedImgDic.TryGetValue(key,out go))
            {
                subscribe.Add(isSelect.Subscribe(go.SetActive));
            }
            else
            {
                CatDebugger.LogError("RankWin.AddSubscribe err");
            }
        }

        foreach (var item in duelistBtnDic)
        {
            // Copied on each pass so that each listener requests its own type.
            RankType rankType = item.Key;
            item.Value.onClick.AddListener(delegate()
            {
                biz.ReqRankDetailInfo(rankType);
            });
        }
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("DuelistRankWin");
        foreach (var item in duelistBtnDic)
        {
            // Listeners are added on every OnPreOpen, so removing them here keeps a reopened
            // window from sending duplicate requests.
            item.Value.onClick.RemoveAllListeners();
        }
        base.OnPreClose();
    }
}
