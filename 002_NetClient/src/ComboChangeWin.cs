/*
 * Shows every ordering of the three heroes in the team being edited as a list of combo effects.
 * AddSubscribe reads the first three hero ids from the TeamEditBiz passed as the window's biz,
 * builds the six orderings and has ShowComboEffectList spawn one effect prefab per ordering under
 * the list root. OnPreClose destroys the spawned objects and empties the list, so each opening
 * rebuilds them; the confirm button only closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ComboChangeWin : UIBaseWindow
{
    private GameObject mGoEffectRoot;

    private Button mBtnConfirm;

    private TeamEditBiz mTeamEditBiz;

    private List<List<int>> mComboList = new List<List<int>>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mGoEffectRoot = transform.Find("Go_ComboChange/Go_ScrollList/Go_List").gameObject;

        mBtnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
		
        mBtnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // Destroy is deferred to the end of the frame, so the children stay in place while the
        // loop indexes them and count stays valid.
        int count = mGoEffectRoot.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            GameObject go = mGoEffectRoot.transform.GetChild(i).gameObject;

            Destroy(go);
        }

        mComboList.Clear();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        mTeamEditBiz = windowBiz as TeamEditBiz;

        // Needs a TeamEditBiz as windowBiz and at least three entries in its hero order list,
        // since index 2 is read directly.
        List<HeroOrder> heroOrderList = mTeamEditBiz.mHeroOrderList;

        int hereId0 = heroOrderList[0].mInHeroId.Value;

        int hereId1 = heroOrderList[1].mInHeroId.Value;

        int hereId2 = heroOrderList[2].mInHeroId.Value;

        // For ids 5, 7 and 9 this gives 5-7-9, 5-9-7, 7-5-9, 7-9-5, 9-5-7 and 9-7-5.
        mComboList = new List<List<int>>()
        {
            new List<int>(){hereId0, hereId1, hereId2},
            new List<int>(){hereId0, hereId2, hereId1},
            new List<int>(){hereId1, hereId0, hereId2},
            new List<int>(){hereId1, hereId2, hereId0},
            new List<int>(){hereId2, hereId0, hereId1},
            new List<int>(){hereId2, hereId1, hereId0},
        };

        ShowComboEffectList();
    }

    private void ShowComboEffectList()
    {
        GameObject goEffect = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ComboEffect", false, true);

        if (goEffect == null)
        {
            return;
        }

        for (int i = 0; i < mComboList.Count; i++)
        {
            GameObject go = Instantiate(goEffect);

            go.name = "Effect" + i;
            // SetParent keeps the world position by default, so scale and local position are reset
            // afterwards to sit the effect at the list root.
            go.transform.SetParent(mGoEffectRoot.transform);
            go.SetActive(true);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            ComboInfoCtrl ctrl = go.GetComponent<ComboInfoCtrl>();

            ctrl.InitCtrl(mComboList[i]);
        }
    }

    private void BtnConfirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ComboChangeWin", true);
    }
}
