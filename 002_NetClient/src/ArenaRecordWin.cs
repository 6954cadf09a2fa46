/*
 * Lists battle records from one of two sources, chosen by the biz type. With a UgcRecordBiz, rows
 * come from a pool of ArenaRecordItemCtrl that grows as needed, and unused rows are hidden. Any
 * other biz is read as an ArenaRecordBiz, whose rows are destroyed and rebuilt on each call. Both
 * paths show the prompt and hide the grid when there are no records, and both load the row prefab
 * only once. Escape closes the window while it is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaRecordWin : UIBaseWindow, IEscapeClickHandler
{
	#region 属性
	private GameObject mGoRecordGrid;
	private ScrollRect mCtrlScrollRect;
	private Text txtPrompt;

	private ArenaRecordBiz mArenaRecordBiz;
    
	private UgcRecordBiz ugcRecordBiz;

	private GameObject prefab;
	/// <summary>
	/// Row pool for the UGC path; it is kept for the life of the window and only grows.
	/// </summary>
	private List<ArenaRecordItemCtrl> mailAbstractList = new List<ArenaRecordItemCtrl>();
	#endregion


	protected override void OnInitGUI()
	{
		base.OnInitGUI();

		mGoRecordGrid = transform.Find("Go_Content/Go_RecordRect/Go_RecordGrid").gameObject;
		mCtrlScrollRect = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_Content/Go_RecordRect");
		txtPrompt = UGUITool.GetChildControl<Text>(gameObject, "Txt_Prompt");
	}

	protected override void OnPreOpen()
	{
		base.OnPreOpen();
	}

	protected override void OnAfterOpen()
	{
		base.OnAfterOpen();
	}

	protected override void OnPreClose()
	{
        base.OnPreClose();
	}

	protected override void OnAfterClose()
	{
		base.OnAfterClose();
	}

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }

	#region 交互数据
	protected override void AddSubscribe()
	{
		base.AddSubscribe();
		// Any biz that is not a UgcRecordBiz is treated as an ArenaRecordBiz.
		if (this.windowBiz as UgcRecordBiz != null)
		{
			ugcRecordBiz = this.windowBiz as UgcRecordBiz;
			OnUgcRecord(ugcRecordBiz.ugcFightRecords);
		}
		else
		{
			mArenaRecordBiz = this.windowBiz as ArenaRecordBiz; 
			OnArenaRecordDataChange(mArenaRecordBiz.mArenaRecordList);
		}	
	}
	void OnArenaRecordDataChange(List<ArenaRecordData> recordList)
	{		
		// The prompt shows only for an empty list.
		txtPrompt.gameObject.SetActive(recordList.Count == 0);
		
		if (recordList.Count == 0)
		{
			mGoRecordGrid.SetActive(false);
			return;
		}
        // Existing rows are destroyed before new ones are added; Destroy is deferred, so the old
        // rows disappear at the end of the frame.
        ClearList();
		if (prefab == null)
		{
			prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Record_For_Win_ArenaRecord");
		}
		
		mGoRecordGrid.SetActive(true);

		for (int i = 0; i < recordList.Count; i++)
		{
			GameObject recordData = Instantiate(prefab);
			recordData.SetActive(true);
			mGoRecordGrid.transform.SetParentEx(recordData.transform);
			recordData.GetComponent<ArenaRecordItemCtrl>().InitCtrl(recordList[i]);
		}
		// A normalized position of (1, 1) scrolls to the top-left, so the list starts at its first
		// row.
		mCtrlScrollRect.normalizedPosition = Vector2.one;
	}

	void OnUgcRecord(List<UgcFightRecords> _ugcFight)
	{
		txtPrompt.gameObject.SetActive(_ugcFight.Count == 0);
		if (_ugcFight.Count ==0)
		{
			mGoRecordGrid.SetActive(false);
			return;
		}
		
		if (prefab == null)
		{
			prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_Record_For_Win_ArenaRecord");
		}
		
		mGoRecordGrid.SetActive(true);

		// The pool grows only by the shortfall: 3 controls and 5 records create 2 more, while 5
		// controls and 2 records create none and hide 3.
		if(_ugcFight.Count > mailAbstractList.Count)
		{
			int count = _ugcFight.Count - mailAbstractList.Count;
			for (int i = 0; i < count ; i++)
			{
				GameObject abstractGo = Instantiate(prefab);
				Transform goTransform = abstractGo.transform;
				abstractGo.transform.SetParent(mGoRecordGrid.transform);
				ArenaRecordItemCtrl mailItemCtrl = abstractGo.GetComponent<ArenaRecordItemCtrl>();
				// Depth is zeroed and scale reset after reparenting, so pooled rows lie flat in
				// the grid at unit size.
				goTransform.localPosition = new Vector3(goTransform.localPosition.x, goTransform.localPosition.y, 0);
				goTransform.localScale = Vector3.one;
				mailAbstractList.Add(mailItemCtrl);
			}
		}

		for (int i = 0; i < mailAbstractList.Count; i++)
		{
			if(i < _ugcFight.Count)
			{
				mailAbstractList[i].gameObject.SetActive(true);
				mailAbstractList[i].InitCtrlUgc(_ugcFight[i]);
			}
			else
			{
				mailAbstractList[i].gameObject.SetActive(false);
			}
		}
	}

    private void ClearList()
    {
        // The count is cached before the loop, and deferred Destroy keeps each GetChild(i) index
        // valid.
        int childCount = mGoRecordGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject go = mGoRecordGrid.transform.GetChild(i).gameObject;
            GameObject.Destroy(go);
        }
    }
	#endregion

}
