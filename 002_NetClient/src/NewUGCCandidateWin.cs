/*
 * Shows the candidate heroes supplied by NewUGCCandidateBiz. When the window subscribes it builds
 * one NewUGCStationCandidate cell per hero under the hero container, and on close it destroys all
 * of them. Each cell's controller gets its hero and the same biz.
 */
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

public class NewUGCCandidateWin : UIBaseWindow
{
    /// <summary>
    /// 按钮：返回
    /// </summary>
    Button mBtnBack;

    /// <summary>
    /// HeroList容器
    /// </summary>
    GameObject mGoHeroContainer;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mBtnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");

        mGoHeroContainer = transform.Find("Panel_HeroList/Hero_Container").gameObject;
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The listener is added on open and removed in OnPreClose, so each open has one listener.
        mBtnBack.onClick.AddListener(BtnBack_OnClick);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();

        mBtnBack.onClick.RemoveAllListeners();

        // Indexing by position while destroying works because Destroy takes effect only at the end
        // of the frame, so the child count and order stay fixed during the loop.
        for (int i = 0, imax = mGoHeroContainer.transform.childCount; i < imax; i++)
        {
            var trHeroCell = mGoHeroContainer.transform.GetChild(i).gameObject;
            Destroy(trHeroCell);
        }
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        //拿到数据
        NewUGCCandidateBiz boObj = windowBiz as NewUGCCandidateBiz;
        var acHeroList = boObj.GetCandidateHeroList();

        //加载prefab
        var goPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("NewUGCStationCandidate", false, true);


        for (int i = 0; i < acHeroList.Count; i++)
        {
            var itrHero = acHeroList[i];

            GameObject goHeroCell = Instantiate(goPrefab) as GameObject;
            UGUITool.SetParentEx(mGoHeroContainer.transform, goHeroCell.transform);
            goHeroCell.SetActive(true);

            var itrHearoInfo = goHeroCell.GetComponent<NewUGCCandidateHeroInfoCtrl>();
            itrHearoInfo.InitCtrl(itrHero, boObj);
        }
    }

    /// <summary>
    /// 响应函数：返回
    /// </summary>
    void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("NewUGCCandidateWin", true);
    }
}
