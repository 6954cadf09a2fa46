using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    [Collection("Engine")]
    public class LuckDrawMachineTests
    {
        private static T Place<T>(string _prefab) where T : Component
        {
            return Object.Instantiate(Resources.Load<GameObject>(_prefab)).GetComponent<T>();
        }

        // The draw scene's state machine, stepped by the engine loop, in its test mode (no award
        // show): idle until a draw begins, the presentation for its set time, then the card,
        // confirm and exit states, and back to idle. The home camera is handed back at the exit,
        // and the drawn god wears its bright material while it presents.
        [Fact]
        public void ADrawRunsThroughItsStatesAndEndsIdle()
        {
            UnityEngine.Engine.Reset();
            HomeCameraMgr homeCamera = Place<HomeCameraMgr>("HomeCameraMgr");
            Place<UIRootThreeD>("UIRootThreeD");
            Place<CityWeatherManager>("CityWeatherManager");
            LuckDrawStateMachine draw = Place<LuckDrawStateMachine>("LuckDrawStateMachine");
            draw.Test = true;
            draw.__luckDrawEnvData.One_EnvironmentDuration = 0.5f;
            MaterialController god = draw.GoldRender.GetComponent<MaterialController>();
            god.Material2 = new Material((Shader)null);

            List<string> states = new List<string>();
            void Step()
            {
                UnityEngine.Engine.Tick();
                string state = draw.stateMachine.CurrentStates[0].name;
                if (states.Count == 0 || states[states.Count - 1] != state) states.Add(state);
            }

            Step();
            draw.BeginLuckDraw(LuckDrawType.gold, true);
            Assert.False(homeCamera.enabled);
            for (int i = 0; i < 10; i++) Step();
            Assert.Same(god.Material2, draw.GoldRender.sharedMaterial);
            Assert.True(draw.LuckDrawStarted);
            for (int i = 0; i < 20; i++) Step();

            Assert.Equal(new[] { "默认", "环境表现", "弹出卡片", "结果确认", "退出", "默认" }, states);
            Assert.False(draw.LuckDrawStarted);
            Assert.True(homeCamera.enabled);
        }
    }
}
