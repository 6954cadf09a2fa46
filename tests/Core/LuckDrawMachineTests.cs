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

        // A gold draw brightens the scene for the weather's keep time; after it the brightness
        // fades back to the scene's own while the presentation still runs.
        [Fact]
        public void TheSceneBrightnessFadesBackAfterTheWeatherKeepTime()
        {
            UnityEngine.Engine.Reset();
            Place<HomeCameraMgr>("HomeCameraMgr");
            Place<UIRootThreeD>("UIRootThreeD");
            CityWeatherManager weather = Place<CityWeatherManager>("CityWeatherManager");
            LuckDrawStateMachine draw = Place<LuckDrawStateMachine>("LuckDrawStateMachine");
            draw.Test = true;
            draw.__luckDrawEnvData.One_EnvironmentDuration = 60f;
            draw.__luckDrawEnvData.Weather_keep_duration = 1f;
            float own = weather.TotalBrightness;
            draw.__luckDrawEnvData.Gold_totalBrightness = own + 1f;
            draw.__luckDrawEnvData.Gold_lightBloom = weather.LightBloom;
            draw.GoldRender.GetComponent<MaterialController>().Material2 = new Material((Shader)null);

            UnityEngine.Engine.Tick();
            draw.BeginLuckDraw(LuckDrawType.gold, true);
            for (int i = 0; i < 30; i++) UnityEngine.Engine.Tick();
            Assert.True(weather.TotalBrightness > own + 0.3f);
            for (int i = 0; i < 600; i++) UnityEngine.Engine.Tick();

            Assert.Equal("环境表现", draw.stateMachine.CurrentStates[0].name);
            Assert.Equal(own, weather.TotalBrightness, 2);
        }
    }
}
