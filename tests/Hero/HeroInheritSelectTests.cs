/*
 * Checks the inherit window's candidate list against a biz: two Accepter candidates are drawn on
 * rows built from the row prefab, and a click is routed back into HeroInheritBiz. The constructor
 * loads the shipped config and adds the two heroes' actor rows. MakeList builds the scroll list
 * the way the window's prefab holds it, and the fact then reads the rows' marks and fires a row's
 * button.
 */
using System.Collections.Generic;
using Tests.Config;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Hero
{
    // The inherit window's hero choice: the candidates are drawn one to a row (the one already
    // chosen marked) and a row's click takes its hero for the inherit.
    [Collection("Engine")]
    public class HeroInheritSelectTests : IClassFixture<ShippedConfigData>
    {
        const int FirstHero = 9111;
        const int SecondHero = 9112;

        public HeroInheritSelectTests(ShippedConfigData data)
        {
            // xUnit makes a new instance for each fact, so the engine and config are reset and
            // reloaded per test; the "Engine" collection keeps these tests from running in
            // parallel.
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            // Both candidate heroes need an actor row so that the list can resolve them.
            HeroTableRows.Add("RefActor", ("Id", FirstHero), ("Class", 1));
            HeroTableRows.Add("RefActor", ("Id", SecondHero), ("Class", 2));
        }

        // The list with three rows from the row prefab, as the window's prefab holds them.
        private static HeroInheritSelectScrollRect MakeList()
        {
            GameObject view = new GameObject("Go_ScrollRect", typeof(RectTransform));
            ((RectTransform)view.transform).sizeDelta = new Vector2(100, 300);
            HeroInheritSelectScrollRect list = view.AddComponent<HeroInheritSelectScrollRect>();
            GameObject content = new GameObject("Go_Content", typeof(RectTransform));
            content.transform.SetParent(view.transform, false);
            list.content = (RectTransform)content.transform;
            GameObject prefab = Resources.Load<GameObject>("HeroInheritSelectInfiniteItem");
            // Three rows against two candidates leave one spare, which the test expects to be
            // hidden.
            for (int i = 0; i < 3; i++)
            {
                UnityEngine.Object.Instantiate(prefab).transform.SetParent(content.transform, false);
            }
            return list;
        }

        /// <summary>
        /// Builds an Accepter-type candidate, the kind whose click the test expects to set heroTo.
        /// </summary>
        private static HeroInheritBiz.CandidateInfo Accepter(int _heroId, bool _selected)
        {
            return new HeroInheritBiz.CandidateInfo { heroId = _heroId, type = HeroInheritBiz.CandidateType.Accepter, isSelected = _selected };
        }

        [Fact]
        public void ClickingARowTakesItsHeroForTheInherit()
        {
            HeroInheritBiz inherit = new HeroInheritBiz();
            int accepterEvents = 0;
            inherit.AccepterSelectEvent += () => accepterEvents++;
            HeroInheritSelectScrollRect list = MakeList();

            list.RefreshContent(inherit, new List<HeroInheritBiz.CandidateInfo> { Accepter(FirstHero, true), Accepter(SecondHero, false) });

            Transform rows = list.content;
            // Only the first candidate was passed as selected, so only row 0 shows the selected
            // mark.
            Assert.True(rows.GetChild(0).Find("Go_Hero/Img_Selected").gameObject.activeSelf);
            Assert.False(rows.GetChild(1).Find("Go_Hero/Img_Selected").gameObject.activeSelf);
            Assert.True(rows.GetChild(1).Find("Go_Hero/Img_NotOwned").gameObject.activeSelf);
            Assert.False(rows.GetChild(2).gameObject.activeSelf);

            // Invoking onClick runs the row's listener just as a real press would.
            rows.GetChild(1).Find("Btn_Select").GetComponent<Button>().onClick.Invoke();

            Assert.Equal(SecondHero, inherit.heroTo);
            // heroFrom staying 0 shows that an Accepter click touches only heroTo, and the event
            // count shows it fired exactly once.
            Assert.Equal(0, inherit.heroFrom);
            Assert.Equal(1, accepterEvents);
        }
    }
}
