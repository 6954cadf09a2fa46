using System.Collections.Generic;
using Tests.Config;
using Tests.Pve;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Team
{
    // The team editor's start button, tapped as Unity's input delivers a tap (pointer down, which
    // selects the button, up, click), logged in to the logic server stand-in (PveSession).
    [Collection("Engine")]
    public class TeamEditStartTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public TeamEditStartTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // A tap on a button that takes taps: no canvas group above it lets them through otherwise.
        static void Tap(Button _button)
        {
            for (Transform t = _button.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                Assert.True(group == null || !group.enabled || group.blocksRaycasts, "taps are blocked at " + t.name);
            }
            PointerEventData tap = new PointerEventData(EventSystem.current);
            _button.OnPointerDown(tap);
            _button.OnPointerUp(tap);
            _button.OnPointerClick(tap);
        }

        // Stage 1001's team editor: a start with no hero is refused (the button blocked against a
        // double tap, nothing sent); once a hero is picked, the start button takes the next tap,
        // which saves the team for the fight.
        [Fact]
        public void AStartAfterARefusedOneSavesTheTeam()
        {
            using (PveSession session = new PveSession(data, r => { }))
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                int teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
                BattleTeamBiz team = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId);
                team.HeroList.Clear();
                StageInfoMgr.Instance.Init(1001);
                windows.OpenWindow("StageInfoWin");
                PveSession.Pump(() => windows.IsWindowOpened("StageInfoWin"));
                PveSession.Click("StageInfoWin", "Go_StageInfo/Btn_Start");
                PveSession.Pump(() => windows.IsWindowOpened("TeamEditWin"));
                PveSession.Settle();
                Button start = windows.GetWindowGameObject("TeamEditWin").transform.Find("Btn_Start").GetComponent<Button>();

                Tap(start);
                Assert.False(start.GetComponent<CanvasGroup>().blocksRaycasts);
                PveSession.Settle();
                Assert.False(session.StoredRole().DungeonTeams.ContainsKey(teamId));

                team.InitAddHero(111, 0);
                UnityEngine.Engine.RunSeconds(1f);
                Tap(start);
                PveSession.Pump(() => session.StoredRole().DungeonTeams.ContainsKey(teamId));
                Assert.Equal(new List<int> { 111 }, session.StoredRole().DungeonTeams[teamId]);
            }
        }
    }
}
