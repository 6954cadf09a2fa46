using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.UI
{
    // The recycling list the game's 43 scroll lists derive from. The list here keeps its data the
    // way the game's lists do (rows passed above, shown, still below) so the base's rules show:
    // rows leave at one edge and come back at the other with the next data.
    [Collection("Engine")]
    public class InfiniteScrollRectTests
    {
        public InfiniteScrollRectTests()
        {
            UnityEngine.Engine.Reset();
        }

        private class NumberList : InfiniteScrollRect
        {
            private readonly List<int> pre = new List<int>();
            private readonly List<int> current = new List<int>();
            private readonly List<int> rear = new List<int>();

            public void Show(int _count)
            {
                ArrangePositionFromTop();
                pre.Clear();
                current.Clear();
                rear.Clear();
                for (int i = 0; i < _count; i++)
                {
                    (i < infiniteItemList.Count ? current : rear).Add(i);
                }
                upable = rear.Count > 0;
                downable = false;
                contentMinY = content.localPosition.y;
                contentMaxY = contentMinY + Mathf.Max(0f, 100f * _count - mRectTransform.rect.height);
                for (int i = 0; i < infiniteItemList.Count; i++)
                {
                    ((NumberRow)infiniteItemList[i]).value = i < current.Count ? current[i] : -1;
                }
            }

            public int Next()
            {
                int value = rear[0];
                rear.RemoveAt(0);
                current.Add(value);
                pre.Add(current[0]);
                current.RemoveAt(0);
                upable = rear.Count > 0;
                downable = pre.Count > 0;
                return value;
            }

            public int Last()
            {
                int value = pre[pre.Count - 1];
                pre.RemoveAt(pre.Count - 1);
                current.Insert(0, value);
                rear.Insert(0, current[current.Count - 1]);
                current.RemoveAt(current.Count - 1);
                upable = rear.Count > 0;
                downable = pre.Count > 0;
                return value;
            }
        }

        private class NumberRow : InfiniteItem
        {
            public int value;

            public override void DoFirstToLast()
            {
                value = ((NumberList)scrollRect).Next();
            }

            public override void DoLastToFirst()
            {
                value = ((NumberList)scrollRect).Last();
            }
        }

        // A view 300 high over five rows 100 high; content as large as the view.
        private static NumberList MakeList()
        {
            GameObject view = new GameObject("Go_ScrollRect", typeof(RectTransform));
            ((RectTransform)view.transform).sizeDelta = new Vector2(100, 300);
            NumberList list = view.AddComponent<NumberList>();
            GameObject content = new GameObject("Go_Content", typeof(RectTransform));
            content.transform.SetParent(view.transform, false);
            ((RectTransform)content.transform).sizeDelta = new Vector2(100, 300);
            list.content = (RectTransform)content.transform;
            for (int i = 0; i < 5; i++)
            {
                GameObject row = new GameObject("Go_Row" + i, typeof(RectTransform));
                row.transform.SetParent(content.transform, false);
                row.AddComponent<NumberRow>();
            }
            return list;
        }

        private static int[] Values(NumberList _list)
        {
            return _list.infiniteItemList.ConvertAll(x => ((NumberRow)x).value).ToArray();
        }

        private static float[] Tops(NumberList _list)
        {
            return _list.infiniteItemList.ConvertAll(x => x.mRect.localPosition.y + 50f).ToArray();
        }

        // Laid out from the top, rows stack downward. Scrolled up 250, the first row has left over
        // the top edge and the last no longer reaches the bottom, so the first goes below with the
        // next data (the second, out over the top too, stays: the rows still cover the view);
        // scrolled back, it returns with its data.
        [Fact]
        public void RowsLeavingOneEdgeComeBackAtTheOtherWithTheirData()
        {
            NumberList list = MakeList();
            list.Show(20);
            Assert.Equal(new float[] { 150, 50, -50, -150, -250 }, Tops(list));
            Assert.Equal(1700f, list.contentMaxY - list.contentMinY);

            list.addOffsetY = 250f;
            UnityEngine.Engine.Tick();

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Values(list));
            Assert.Equal(new float[] { 50, -50, -150, -250, -350 }, Tops(list));
            Assert.Equal("Go_Row1", list.content.GetChild(0).name);
            Assert.Equal(250f / 1700f, list.NormalizedHeight, 3);

            list.addOffsetY = -250f;
            UnityEngine.Engine.Tick();

            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Values(list));
            Assert.Equal(new float[] { 150, 50, -50, -150, -250 }, Tops(list));
            Assert.False(list.downable);
        }

        // A drag moves the content with the pointer; dragged past its start the content follows at
        // half speed and, let go, springs back into range.
        [Fact]
        public void DragMovesTheContentAndItSpringsBackIntoRange()
        {
            NumberList list = MakeList();
            list.Show(20);
            float start = list.content.localPosition.y;

            list.OnBeginDrag(new PointerEventData(null) { position = new Vector2(0, 0) });
            list.OnDrag(new PointerEventData(null) { position = new Vector2(0, 120), delta = new Vector2(0, 120) });
            Assert.Equal(start + 120f, list.content.localPosition.y, 3);
            list.OnDrag(new PointerEventData(null) { position = new Vector2(0, -80), delta = new Vector2(0, -200) });
            list.OnDrag(new PointerEventData(null) { position = new Vector2(0, -120), delta = new Vector2(0, -40) });
            Assert.Equal(start - 100f, list.content.localPosition.y, 3);
            list.OnEndDrag(new PointerEventData(null));

            UnityEngine.Engine.Run(60);
            Assert.Equal(start, list.content.localPosition.y, 3);
            Assert.Equal(0f, list.velocity);
        }

        // With disableDrag set (a scripted scroll running) the pointer moves nothing.
        [Fact]
        public void DisabledDragLeavesTheContent()
        {
            NumberList list = MakeList();
            list.Show(20);
            float start = list.content.localPosition.y;
            list.disableDrag = true;

            list.OnBeginDrag(new PointerEventData(null));
            list.OnDrag(new PointerEventData(null) { position = new Vector2(0, 120), delta = new Vector2(0, 120) });
            UnityEngine.Engine.Tick();

            Assert.Equal(start, list.content.localPosition.y);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Values(list));
        }

        // Laid out from the bottom (chat lists), the last row sits on the view's bottom edge.
        [Fact]
        public void ArrangeFromBottomPutsTheLastRowOnTheBottomEdge()
        {
            NumberList list = MakeList();
            list.ArrangePositionFromBottom();

            Assert.Equal(new float[] { 350, 250, 150, 50, -50 }, Tops(list));
            Assert.Same(list, list.infiniteItemList[0].scrollRect);
        }
    }
}
