using System.Collections.Generic;
using System.Linq;
using NetClient;
using Tests.Config;
using Tests.Modes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI
{
    // Windows on the job paths, logged in to the logic server stand-in (ModesSession), their
    // controls tapped as Unity's input delivers a tap.
    [Collection("Engine")]
    public class WindowSlipTests : IClassFixture<ShippedConfigData>
    {
        readonly ShippedConfigData data;

        public WindowSlipTests(ShippedConfigData _data)
        {
            data = _data;
        }

        // A tap on a control that takes taps: pointer down (which selects a Selectable), up, click.
        static void Tap(Selectable _control)
        {
            for (Transform t = _control.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                Assert.True(group == null || !group.enabled || group.blocksRaycasts, "taps are blocked at " + t.name);
            }
            PointerEventData tap = new PointerEventData(EventSystem.current);
            _control.OnPointerDown(tap);
            _control.OnPointerUp(tap);
            (_control as IPointerClickHandler)?.OnPointerClick(tap);
        }

        static GameObject OpenWindow(string _name, CatBizBase _biz)
        {
            UIWindowController windows = Singleton<UIWindowController>.Instance;
            windows.OpenWindow(_name, _biz);
            ModesSession.Pump(() => windows.IsWindowOpened(_name));
            return windows.GetWindowGameObject(_name);
        }

        // The refine window's one-key refine blocks both refine buttons against a double tap; half
        // a second later the plain refine button takes the next tap.
        [Fact]
        public void AfterAOneKeyRefineThePlainRefineTakesATap()
        {
            using (ModesSession session = new ModesSession(data))
            {
                new GameObject("EventSystem").AddComponent<EventSystem>();
                ItemManager items = Singleton<ItemManager>.Instance;
                items.CurShowEquip.Value = items.EquipBackpackDict.Values.First();
                Transform refine = OpenWindow("EquipRefineWin", null).transform.Find("Go_EquipRefine");
                Button one = refine.Find("Btn_AutoRefine").GetComponent<Button>();
                Button plain = refine.Find("Btn_Refine").GetComponent<Button>();

                Tap(one);
                Assert.False(plain.GetComponent<CanvasGroup>().blocksRaycasts);
                UnityEngine.Engine.RunSeconds(0.6f);
                Tap(plain);
                Assert.False(plain.GetComponent<CanvasGroup>().blocksRaycasts);
            }
        }

        // A free station (hall level 3) opens on the short mode, four hours; its 8-hour toggle
        // switches the mode and the window shows the eight hours.
        [Fact]
        public void AFreeStationSwitchesItsMode()
        {
            using (ModesSession session = new ModesSession(data, _role =>
            {
                _role.Buildings = new List<GameServer.PlayerStore.Building>
                {
                    new GameServer.PlayerStore.Building { Id = 2, Level = 1 },
                    new GameServer.PlayerStore.Building { Id = 1, Level = 3 }
                };
            }))
            {
                BuildingData hall = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.AdministrationHall);
                BuildingStationBiz biz = new BuildingStationBiz(hall);
                Transform info = OpenWindow("BuildingStationWin", biz).transform.Find("Go_GarrisonInfo");
                Text time = info.Find("Go_CostTime/Text_CostTime").GetComponent<Text>();
                Assert.Equal("04:00:00", time.text);

                info.Find("Go_ToggleList/Toggle_08").GetComponent<Toggle>().isOn = true;
                Assert.Equal(StationType.Medium, biz.stationType);
                Assert.Equal("08:00:00", time.text);
            }
        }

        // A tower floor won with three stars: the settlement window shows all three.
        [Fact]
        public void ATowerFloorWonWithThreeStarsShowsThem()
        {
            using (ModesSession session = new ModesSession(data))
            {
                TowerModel tower = (TowerModel)Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                bool done = false;
                tower.RequestTowerInfo(ok => done = ok);
                ModesSession.Pump(() => done);
                done = false;
                tower.TowerBeginFight(1, ok => done = ok);
                ModesSession.Pump(() => done);
                // The floor's level loads (a level load clears the windows) before the win is sent.
                UnityEngine.Engine.RunSeconds(2f);
                done = false;
                tower.TowerFightWin(3, ok => done = ok, new List<PlayerBattleData>(), new List<FightDataCheatCheck>());
                UIWindowController windows = Singleton<UIWindowController>.Instance;
                ModesSession.Pump(() => windows.IsWindowOpened("BattleSettlementWin"));

                Text stars = windows.GetWindowGameObject("BattleSettlementWin").transform.Find("Go_Star/Txt_StarNum").GetComponent<Text>();
                Assert.Equal("3/3", stars.text);
            }
        }
    }
}
