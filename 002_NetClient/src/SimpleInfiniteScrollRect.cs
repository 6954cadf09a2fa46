using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ScrollRect over a list of any length shown with the few rows already under content. Init
/// gives the data count and two fill callbacks; the caller fills the rows for indices 0, 1, ...
/// itself. The content is sized for the whole list, and as it scrolls, a row that leaves the view
/// on one side moves to the other: scrolling on, the top (left) row goes to the bottom (right) and
/// the first callback fills it with the next index; scrolling back, the bottom row goes to the top
/// and the second callback fills it with the previous index. Rows are evenly spaced by the
/// distance between the first two (or the first row's size). The rows run along the axis on which
/// the first two differ.
/// </summary>
public class SimpleInfiniteScrollRect : ScrollRect
{
    private Action<int, RectTransform> onMoveNext;
    private Action<int, RectTransform> onMoveLast;

    /// <summary>
    /// Rows in display order; rows[0] shows firstIndex.
    /// </summary>
    private readonly List<RectTransform> rows = new List<RectTransform>();
    private readonly List<RectTransform> originalRows = new List<RectTransform>();
    private int dataCount;
    private int firstIndex;

    // Layout taken on the first Init and restored by later ones.
    private bool layoutTaken;
    private Vector2 contentStart;
    private Vector2 contentSize;
    private Vector2 contentRectSize;
    private Vector2 firstRowStart;
    private float cellSize;
    /// <summary>
    /// Space before the first row: from the content's leading edge to the first row's.
    /// </summary>
    private float lead;

    /// <summary>
    /// Rows run along x when the first two rows stand side by side (with one row, when the
    /// ScrollRect is horizontal).
    /// </summary>
    private bool isHorizontal;

    /// <summary>
    /// Starts the list over at index 0 with _count entries. The rows go back to their first
    /// places and the content to its start.
    /// </summary>
    public void Init(int _count, Action<int, RectTransform> _onMoveNext, Action<int, RectTransform> _onMoveLast)
    {
        onMoveNext = _onMoveNext;
        onMoveLast = _onMoveLast;
        dataCount = Mathf.Max(0, _count);
        firstIndex = 0;

        if (!layoutTaken)
        {
            TakeLayout();
        }
        rows.Clear();
        rows.AddRange(originalRows);

        content.anchoredPosition = contentStart;
        for (int i = 0; i < rows.Count; i++)
        {
            PlaceRow(rows[i], i);
        }

        // The content covers the whole list, so the ScrollRect scrolls over all of it.
        float listLength = cellSize * dataCount + lead;
        Vector2 size = contentSize;
        if (isHorizontal)
        {
            size.x += Mathf.Max(0f, listLength - contentRectSize.x);
        }
        else
        {
            size.y += Mathf.Max(0f, listLength - contentRectSize.y);
        }
        content.sizeDelta = size;
    }

    /// <summary>
    /// Drops the callbacks; the rows stay as they are.
    /// </summary>
    public void Dispose()
    {
        onMoveNext = null;
        onMoveLast = null;
        dataCount = 0;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        UpdateRows();
    }

    private void TakeLayout()
    {
        originalRows.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform row = content.GetChild(i) as RectTransform;
            if (row != null)
            {
                originalRows.Add(row);
            }
        }
        // Rows are placed here from now on, so a layout group must not move them back.
        LayoutGroup layout = content.GetComponent<LayoutGroup>();
        if (layout != null)
        {
            layout.enabled = false;
        }
        contentStart = content.anchoredPosition;
        contentSize = content.sizeDelta;
        contentRectSize = content.rect.size;
        isHorizontal = horizontal;
        if (originalRows.Count > 0)
        {
            RectTransform first = originalRows[0];
            firstRowStart = first.anchoredPosition;
            if (originalRows.Count > 1)
            {
                RectTransform second = originalRows[1];
                Vector2 step = second.anchoredPosition - first.anchoredPosition;
                isHorizontal = Mathf.Abs(step.x) > Mathf.Abs(step.y);
                cellSize = isHorizontal
                    ? Mathf.Abs(second.anchoredPosition.x - first.anchoredPosition.x)
                    : Mathf.Abs(second.anchoredPosition.y - first.anchoredPosition.y);
            }
            if (cellSize <= 0f)
            {
                cellSize = isHorizontal ? first.rect.width : first.rect.height;
            }
            Rect contentRect = content.rect;
            lead = isHorizontal
                ? (first.localPosition.x - first.rect.width * first.pivot.x) - contentRect.xMin
                : contentRect.yMax - (first.localPosition.y + first.rect.height * (1f - first.pivot.y));
            lead = Mathf.Max(0f, lead);
        }
        layoutTaken = true;
    }

    private void PlaceRow(RectTransform _row, int _index)
    {
        Vector2 position = firstRowStart;
        if (isHorizontal)
        {
            position.x += _index * cellSize;
        }
        else
        {
            position.y -= _index * cellSize;
        }
        _row.anchoredPosition = position;
    }

    /// <summary>
    /// How many whole cells the content has scrolled past its start.
    /// </summary>
    private int ScrolledCells()
    {
        float scrolled = isHorizontal
            ? contentStart.x - content.anchoredPosition.x
            : content.anchoredPosition.y - contentStart.y;
        if (cellSize <= 0f)
        {
            return 0;
        }
        return Mathf.FloorToInt(scrolled / cellSize);
    }

    private void UpdateRows()
    {
        int rowCount = rows.Count;
        if (content == null || rowCount < 2 || dataCount <= rowCount)
        {
            return;
        }
        int target = Mathf.Clamp(ScrolledCells(), 0, dataCount - rowCount);
        while (firstIndex < target)
        {
            RectTransform row = rows[0];
            rows.RemoveAt(0);
            rows.Add(row);
            int index = firstIndex + rowCount;
            firstIndex++;
            PlaceRow(row, index);
            if (onMoveNext != null)
            {
                onMoveNext(index, row);
            }
        }
        while (firstIndex > target)
        {
            RectTransform row = rows[rowCount - 1];
            rows.RemoveAt(rowCount - 1);
            rows.Insert(0, row);
            firstIndex--;
            PlaceRow(row, firstIndex);
            if (onMoveLast != null)
            {
                onMoveLast(firstIndex, row);
            }
        }
    }
}
