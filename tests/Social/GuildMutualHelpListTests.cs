/*
 * Drives the mutual help list through the real notify path without a server. Push packs a message
 * body and hands it straight to the handlers that LogicSession has registered for its code.
 * RegisterGuildModel puts a live GuildModel into PersistentMgr so that the model receives the push
 * and the biz can read it. The fact binds a list to a biz, pushes one shard request, refreshes,
 * and reads the rows' texts and visibility; the model is unregistered in finally.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using Tests.Config;
using Tests.Hero;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
    // The mutual help window's hero list: a member's shard request the server pushes reaches the
    // guild model, the biz tells the list, and the list draws it on a row (who asks, shards given of
    // those the hero needs); rows with no request hide.
    [Collection("Engine")]
    public class GuildMutualHelpListTests : IClassFixture<ShippedConfigData>
    {
        const int HeroId = 9102;

        public GuildMutualHelpListTests(ShippedConfigData data)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Engine.DataRoot = data.Root;
            global::Config.GetConfig().releaseRegion = ShippedConfigData.Region;
            Singleton<CatConfigDataMgr>.Instance.Init();
            Singleton<CharacterMgr>.Instance.Init();
            HeroTableRows.Add("RefActor", ("Id", HeroId), ("Class", 1));
            // shardNum 10 is the total the row shows, so a request with 3 donations is drawn as
            // "3/10".
            HeroTableRows.Add("RefGuildHeroesShard", ("id", HeroId), ("shardNum", 10));
        }

        /// <summary>
        /// Packs _body and calls every handler registered on the logic session for _code, as a
        /// received notify would.
        /// </summary>
        private static void Push(InCodes _code, IProtoBody _body)
        {
            ProtoBodyStream ps = new ProtoBodyStream(_body.Size);
            _body.Pack(ps);
            // The handler table is private to Session, so it is read by reflection from
            // LogicSession.Instance.
            FieldInfo field = typeof(Session).GetField("d_notifyProtolHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            var handlers = (Dictionary<InCodes, List<Action<ProtoRecv>>>)field.GetValue(LogicSession.Instance);
            // ToArray copies the list so that a handler that unsubscribes while running does not
            // break the loop; handlers[_code] throws if nothing is registered for the code, so the
            // guild model must be initialized first.
            foreach (Action<ProtoRecv> handler in handlers[_code].ToArray())
            {
                handler(new ProtoRecv((uint)_code, 0, 0, MessageType.Notify, 0, ps.GetBytes(), DateTime.Now));
            }
        }

        // The guild model as PersistentMgr hands it to the bizs.
        private static GuildModel RegisterGuildModel()
        {
            GuildModel model = new GuildModel();
            // Register is non-public, so reflection is used to add the model that the bizs then
            // get from PersistentMgr.
            typeof(PersistentMgr).GetMethod("Register", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Singleton<PersistentMgr>.Instance, new object[] { model });
            // Init comes after registration; the test's finally calls Unit so that later tests in
            // the collection start without this model.
            model.Init();
            return model;
        }

        // The list with two rows from the row prefab, as the window's prefab holds them.
        private static GuildMutualHelpScrollRect MakeList()
        {
            GameObject view = new GameObject("Go_HeroList", typeof(RectTransform));
            ((RectTransform)view.transform).sizeDelta = new Vector2(100, 300);
            GuildMutualHelpScrollRect list = view.AddComponent<GuildMutualHelpScrollRect>();
            GameObject content = new GameObject("Go_Content", typeof(RectTransform));
            content.transform.SetParent(view.transform, false);
            list.content = (RectTransform)content.transform;
            GameObject prefab = Resources.Load<GameObject>("GuildHeroHelpInfiniteItem");
            // Two rows against one pushed request leave one spare row, which the test expects to
            // be hidden.
            for (int i = 0; i < 2; i++)
            {
                GameObject row = UnityEngine.Object.Instantiate(prefab);
                row.transform.SetParent(content.transform, false);
            }
            return list;
        }

        private static string RowText(GuildMutualHelpScrollRect _list, int _row, string _path)
        {
            return _list.content.GetChild(_row).Find(_path).GetComponent<Text>().text;
        }

        [Fact]
        public void PushedRequestIsDrawnOnARowAndTheOtherRowHides()
        {
            GuildModel model = RegisterGuildModel();
            try
            {
                GuildMutualHelpScrollRect list = MakeList();
                GuildMutualHelpBiz biz = new GuildMutualHelpBiz();
                // The list is bound to the biz before the push so that the biz's refresh reaches
                // this list.
                list.InitInfo(biz);

                GuildAddHeroShardHelpNotify notify = new GuildAddHeroShardHelpNotify();
                notify._help = new GuildHeroShardHelp { _help_id = 7, _player_id = 99, _name = "Bo", _hero_id = HeroId, _donate_times = 3, _help_ts = 1500000000 };
                Push(InCodes.GuildAddHeroShardHelpNotify, notify);
                // The refresh is called directly after the push, and the rows are read at once
                // with no pumping.
                biz.RefreshHeroHelpListFun();

                Assert.True(list.content.GetChild(0).gameObject.activeSelf);
                Assert.False(list.content.GetChild(1).gameObject.activeSelf);
                // Row 0 shows the requester's _name and the _donate_times against the hero's
                // shardNum.
                Assert.Equal("Bo", RowText(list, 0, "Go_Group/Go_Player/Txt_OtherPlay"));
                Assert.Equal("3/10", RowText(list, 0, "Go_Group/Go_Get/Slider_Shard/Txt_Shard"));
                Assert.True(list.content.GetChild(0).Find("Go_Group/Btn_Giving").gameObject.activeSelf);
            }
            finally
            {
                // Runs even when an assert fails, so the registered model does not outlive the
                // test.
                model.Unit();
            }
        }
    }
}
