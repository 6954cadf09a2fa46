/*
 * Lays out the active children of a UI RectTransform in a centered grid with a fixed column or row
 * count, and resizes the container to fit. AddChild and RemoveChild rebuild sibling order from a
 * list and may lay out again at once. Reposition does a full pass and clears mDirty, which Update
 * checks each frame. Each child is placed directly, or through SpringPosition when Smoothy is on
 * in play mode.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationLayout : MonoBehaviour
{
	public enum Constraint
	{
		/// <summary>
		/// FixedColumnCount starts at 1, so the field's default of 0 matches neither case in
		/// ResetPosition, and both counts stay 0.
		/// </summary>
		FixedColumnCount = 0x1,
		FixedRowCount,
	}
	public Constraint constraint;
	public int Row;
	public int Column;
	public Vector2 GridSize;
	public Vector2 Spacing;
	public bool Smoothy;
	public float SmoothyTime;
	private RectTransform mRectTransform;
	private Transform mTransform;
	private bool mDirty;

	public AnimationLayout ()
	{}
	public Transform MTransform {
		get {
			if (mTransform == null) {
				mTransform = this.transform;
			}
			return mTransform;
		}
	}

	public List<Transform> GetChildList(bool includeInactive = false)
	{
		Transform transform = MTransform;
		List<Transform> list = new List<Transform> ();
		for(int i = 0; i < transform.childCount; i++){
			Transform child = transform.GetChild (i);
			if (child != null) {
				if (includeInactive) {
					list.Add (child);
				} else if (!includeInactive && child.gameObject.activeInHierarchy) {
					list.Add (child);
				}

			}
		}

		return list;
	}

	public void AddChild(Transform trans, int index, bool resetPosition)
	{
		List<Transform> list = GetChildList (true);
		// An index at or past the end appends; for example, index 9 with 4 children puts trans
		// fifth.
		if (index < list.Count) {
			list.Insert (index, trans);
		} else {
			list.Add (trans);
		}

		// Reparenting puts trans last among the siblings, and ResortSublibing then moves it to its
		// list position.
		trans.SetParent (mTransform);
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		RectTransform tmpTran = trans as RectTransform;
		tmpTran.sizeDelta = GridSize;
		ResortSublibing (list);
		// Layout uses only active children, so an inactive trans keeps its sibling slot but takes
		// no grid cell.
		list = GetChildList (false);
		if (resetPosition) {
			ResetPosition (list);
		}

	}

	public int RemoveChild(Transform trans, bool resetPosition)
	{
		List<Transform> list = GetChildList (true);
		int index = list.IndexOf (trans);
		if (index != -1) {
			list.Remove (trans);
		}
        
		// The removed trans stays a child while the others take indices from 0, which leaves it
		// last. index is -1 if trans was not found.
		ResortSublibing (list);

		if (resetPosition) {
			ResetPosition (list);
		}
		return index;
	}
		
	void Awake()
	{
		mRectTransform = this.transform as RectTransform;
	}

	void Update()
	{
		if (!mDirty) {
			return;
		}
		Reposition (Smoothy);
	}

	[ContextMenu("Execute")]
	public void Reposition(bool smoothy = false)
	{
		List<Transform> childlist = GetChildList (false);
		ResetPosition (childlist);
		mDirty = false;
	}

	void ResetPosition(List<Transform> list)
	{
		int count = list.Count;
		if (count == 0) {
			return;
		}
		int rowCount = 0;
		int columnCount = 0;
		switch (constraint) {
		case Constraint.FixedColumnCount:
			columnCount = Column;
			// Rows needed for count cells: 7 children with Column 3 gives 6/3+1 = 3 rows. A Column
			// below 1 is divided as 1.
			rowCount = Mathf.Clamp (count - 1, 0, int.MaxValue) / Mathf.Clamp (columnCount, 1, int.MaxValue) + 1;
			break;
		case Constraint.FixedRowCount:
			rowCount = Row;
			columnCount = Mathf.Clamp (count - 1, 0, int.MaxValue) / Mathf.Clamp (rowCount, 1, int.MaxValue) + 1;
			break;
		default:
			break;
		}

		float width = GridSize.x * columnCount + Spacing.x * (columnCount - 1);
		float height = GridSize.y * rowCount + Spacing.y * (rowCount - 1);
		ResizeRectTransform (width, height);
		for (int i = 0; i < count; i++) {
			RectTransform child = list [i] as RectTransform;
			float posX = 0;
			float posY = 0;
			switch (constraint) {
			case Constraint.FixedColumnCount:
				// Column i % columnCount is centered on the grid middle and then shifted for the
				// pivot. With 3 columns, i = 0 sits one cell step left of center, and a pivot.x of
				// 0 adds width/2.
				posX = (i % columnCount - (columnCount - 1) * 0.5f) * (GridSize.x + Spacing.x) 
					+ width * (0.5f - mRectTransform.pivot.x);
				// Row index grows upward in local space, so with 3 rows, row 0 sits one step below
				// center.
				posY = (i / columnCount - (rowCount - 1) * 0.5f) * (GridSize.y + Spacing.y) 
					+ height * (0.5f - mRectTransform.pivot.y);
				break;
			case Constraint.FixedRowCount:
				posX = (i / rowCount - (columnCount - 1) * 0.5f) * (GridSize.x + Spacing.x) 
					+ width * (0.5f - mRectTransform.pivot.x);
				posY = (i % rowCount - (rowCount - 1) * 0.5f) * (GridSize.y + Spacing.y) 
					+ height * (0.5f - mRectTransform.pivot.y);
				break;
			default:
				break;
			}
			Vector3 pos = new Vector3 (posX, posY, 0);
			// Outside play mode, for example through the Execute context menu, positions are set
			// directly.
			if (Smoothy && Application.isPlaying) {
				Vector3 worldPos = child.parent.TransformPoint (pos);
				SpringPosition.Begin (child.gameObject, worldPos, SmoothyTime, Smoothy, null);
			} else {                    
				child.localPosition = pos;
			}
		}
	}

	private void ResizeRectTransform(float width, float height)
	{
		if (mRectTransform == null) {
			mRectTransform = GetComponent<RectTransform> ();
		}

        // World positions of the container and its children are saved first, so changing the
        // offsets does not visibly move anything.
        Vector3 oldPos = mRectTransform.position;
        Vector3[] childPos = new Vector3[transform.childCount];
        for (int i = 0; i < childPos.Length; i++ )
        {
            childPos[i] = transform.GetChild(i).position;
        }
		mRectTransform.offsetMax = new Vector2 (width * (1 - mRectTransform.pivot.x), height * (1 - mRectTransform.pivot.y));
		mRectTransform.offsetMin = new Vector2 (width * (0 - mRectTransform.pivot.x), height * (0 - mRectTransform.pivot.y));
        mRectTransform.position = oldPos;
        for (int i = 0, imax = transform.childCount; i < imax; i++)
        {
            transform.GetChild(i).position = childPos[i];
        }
	}

	private void ResortSublibing(List<Transform> list)
	{
        for (int i = 0; i < list.Count; i++)
        {
            Transform widget = list[i];
            int id = i;
            int currentID = widget.GetSiblingIndex();
            if (currentID != id)
            {
                widget.SetSiblingIndex(id);
            }           
        }
	}
}
