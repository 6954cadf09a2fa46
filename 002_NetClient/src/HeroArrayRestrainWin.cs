/*
 * Lists all hero array restraint conditions from RefHeroArrayResTrain, marking which ones the biz
 * reports as reached and listing those first. OnInitGUI creates one prefab row per condition under
 * the scroll content, so the row count is fixed when the GUI is built. AddSubscribe then fetches
 * the ids, sorts them, fills the rows and scrolls to the top. The close button listener is added
 * on open and cleared before close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroArrayRestrainWin : UIBaseWindow,IEscapeClickHandler
{
    Button btnClose;
    ScrollRect scrollRect;
    HeroArrayRestrainBehavior[] restrainBehaviors;

    List<int> conditions;
    HeroArrayBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = this.GetChildControl<Button>("Btn_Ensure");
        scrollRect = this.GetChildControl<ScrollRect>("Go_Panel/Go_Restrain");
        LoadRestrainBehaviors();
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as HeroArrayBiz;
        // The list is fetched again on every subscribe and then sorted in place.
        conditions = RefHeroArrayResTrain.GetAllHeroArrayResTrain();
        SortRestrain(ref conditions);
        ShowRestrains();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(CloseWindow);
    }

    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void CloseWindow()
    {
        UIWindowController.Instance.CloseWindow(this.GetType().Name);
    }
    void ShowRestrains()
    {
        // Rows past the condition count are hidden. Conditions past the row count built at init
        // are not shown.
        for (int i = 0; i < restrainBehaviors.Length; i++)
        {
            HeroArrayRestrainBehavior behavior = restrainBehaviors[i];
            if (i < conditions.Count)
            {
                behavior.gameObject.SetActive(true);
                int icondition = conditions[i];
                behavior.Display(icondition, biz.reachedConditions.Contains(icondition));
            }
            else
                behavior.gameObject.SetActive(false);
        }
        // A value of 1 puts the view at the top, where the first reached condition sits.
        scrollRect.verticalNormalizedPosition = 1f;
    }

    void SortRestrain(ref List<int> conditions)
    {
        // Reached conditions come before unreached ones, and within each group ids are ascending.
        // With ids 3, 7, 5 and only 7 reached, the order becomes 7, 3, 5.
        conditions.Sort(delegate (int a, int b) {
            bool state_a = biz.reachedConditions.Contains(a);
            bool state_b = biz.reachedConditions.Contains(b);
            if (state_a && !state_b)
                return -1;
            else if (!state_a && state_b)
                return 1;
            else
                return a >= b ? 1 : -1;
        });
    }

    void LoadRestrainBehaviors()
    {
        int condition_count = RefHeroArrayResTrain.GetAllHeroArrayResTrain().Count;
        restrainBehaviors = new HeroArrayRestrainBehavior[condition_count];
        // The prefab is loaded once and cloned per condition. Each clone is parented at zero
        // position, identity rotation and unit scale.
        GameObject restrain_go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroArrayRestrain", false);
        for (int i = 0; i < condition_count; i++)
        {
            GameObject go_instance = Object.Instantiate(restrain_go);
            HeroArrayRestrainBehavior content = go_instance.GetComponent<HeroArrayRestrainBehavior>();
            content.transform.SetParentEx(scrollRect.content.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            restrainBehaviors[i] = content;
        }
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            CloseWindow();
            return true;
        }
        else
        {
            return false;
        }
    }

}
