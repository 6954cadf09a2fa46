/*
 * Shows newly received monster and tile cards from a UGCCardReceiveBiz and closes on a background
 * click. OnPreOpen destroys the items left from the last open and blocks closing. AddSubscribe
 * starts a coroutine that instantiates one item per card under Go_Item_Root and allows closing
 * half a second after drawing. Both the background button and Escape respect that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGCCardReceiveWin : UIBaseWindow, IEscapeClickHandler {
    #region 构造函数


    #region UI override

    protected override void OnInitGUI() {
        base.OnInitGUI();
        Btn_Bg = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Bg");
        Go_Item_Root = this.transform.Find("Go_BuildingItemDrop/Go_Scroll/Go_Item").gameObject;
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
        ReSetAwardList();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        Btn_Bg.onClick.AddListener(BtnEnsure_OnClick);
    }

    protected override void OnPreClose() {
        Btn_Bg.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz = (UGCCardReceiveBiz)windowBiz;

        StartCoroutine(Co_DrawAwardList(biz.monsterList, biz.tileList));
    }

    #endregion
    #endregion

    #region 事件

    //Button OnClick
    private void BtnEnsure_OnClick() {
        // Clicks before the coroutine finishes are ignored, so the items stay on screen for at
        // least 0.5 seconds.
        if (IsCanClick) {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
        }
    }
    #endregion

    #region 辅助方法
    /// <summary>
    /// False from the reset until the draw coroutine completes; it gates both the background click
    /// and Escape.
    /// </summary>
    bool IsCanClick;
    //-----
    private Button Btn_Bg;
    private GameObject Go_Item_Root;
    private UGCCardReceiveBiz biz;
    private List<Go_UGCCardReceiveItem> rewardList = new List<Go_UGCCardReceiveItem>();

    private void ReSetAwardList() {
        this.IsCanClick = false;
        Transform _transform = Go_Item_Root.transform;
        int _sum = _transform.childCount;
        for (int i = 0; i < _sum; i++) {
            // Destroys the children from the last back to the first, with childCount read once;
            // e.g. 3 children are removed as indices 2, 1, 0.
            UnityEngineExtends.Destroy(_transform.GetChild(_sum - i - 1).gameObject);
        }
    }

    IEnumerator Co_DrawAwardList(List<UGCMonster> _monsterList, List<UGCTile> _tileList) {
        GameObject go_UGCCardReceiveItem = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCCardReceiveItem", false, true);
        GameObject go = null;
        Go_UGCCardReceiveItem item = null;
        // rewardList is rebuilt from scratch on each draw, matching the children just destroyed.
        this.rewardList.Clear();

        // Monsters are added before tiles, and the biz guarantees both lists are non-null.
        for (int i = 0; i < _monsterList.Count; i++) {
            go = Instantiate(go_UGCCardReceiveItem);
            item = go.GetComponent<Go_UGCCardReceiveItem>();
            item.Init(_monsterList[i]);
            item.gameObject.SetActive(true);
            UGUITool.SwitchParent(this.Go_Item_Root.transform, go.transform);
            this.rewardList.Add(item);
        }

        for (int i = 0; i < _tileList.Count; i++) {
            go = Instantiate(go_UGCCardReceiveItem);
            item = go.GetComponent<Go_UGCCardReceiveItem>();
            item.Init(_tileList[i]);
            item.gameObject.SetActive(true);
            UGUITool.SwitchParent(this.Go_Item_Root.transform, go.transform);
            this.rewardList.Add(item);
        }

        // The wait starts only after every item has been created in the coroutine's first step.
        yield return new WaitForSeconds(0.5f);
        this.IsCanClick = true;
        
    }   

    #endregion

    #region IEscape Process
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            if (IsCanClick) {
                BtnEnsure_OnClick();
                return true;
            }
            // While clicks are blocked, Escape is not consumed and returns false.
            return false;
        }
        return false;
    }
    #endregion
}
