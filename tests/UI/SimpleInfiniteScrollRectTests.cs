using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
    // The ScrollRect that shows a long list with the rows under its content (friend requests, gift
    // bags, records): rows leaving the view move to the other end and the callbacks fill them.
    [Collection("Engine")]
    public class SimpleInfiniteScrollRectTests
    {
        public SimpleInfiniteScrollRectTests()
        {
            UnityEngine.Engine.Reset();
        }

        // Four rows 100 high under a view 300 high, ten entries. Scrolled 250 down the list, the two
        // top rows move to the bottom filled with entries 4 and 5; scrolled back, they return with
        // 1 and 0.
        [Fact]
        public void RowsMoveToTheOtherEndAndTheCallbacksFillThem()
        {
            GameObject view = new GameObject("Go_Mask", typeof(RectTransform));
            ((RectTransform)view.transform).sizeDelta = new Vector2(100, 300);
            SimpleInfiniteScrollRect list = view.AddComponent<SimpleInfiniteScrollRect>();
            list.horizontal = false;
            RectTransform content = (RectTransform)new GameObject("Go_List", typeof(RectTransform)).transform;
            content.SetParent(view.transform, false);
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1f);
            content.sizeDelta = new Vector2(100, 300);
            content.anchoredPosition = Vector2.zero;
            list.content = content;
            List<RectTransform> rows = new List<RectTransform>();
            for (int i = 0; i < 4; i++)
            {
                RectTransform row = (RectTransform)new GameObject("Go_Item" + i, typeof(RectTransform)).transform;
                row.SetParent(content, false);
                row.anchorMin = row.anchorMax = row.pivot = new Vector2(0.5f, 1f);
                row.anchoredPosition = new Vector2(0, -100 * i);
                rows.Add(row);
            }
            List<string> filled = new List<string>();
            list.Init(10, (i, row) => filled.Add("next " + i + " " + row.name), (i, row) => filled.Add("last " + i + " " + row.name));
            Assert.Equal(1000f, content.rect.height);

            content.anchoredPosition = new Vector2(0, 250);
            UnityEngine.Engine.Tick();

            Assert.Equal(new[] { "next 4 Go_Item0", "next 5 Go_Item1" }, filled);
            Assert.Equal(-400f, rows[0].anchoredPosition.y);
            Assert.Equal(-500f, rows[1].anchoredPosition.y);

            filled.Clear();
            content.anchoredPosition = Vector2.zero;
            UnityEngine.Engine.Tick();

            Assert.Equal(new[] { "last 1 Go_Item1", "last 0 Go_Item0" }, filled);
            Assert.Equal(0f, rows[0].anchoredPosition.y);
        }
    }
}
