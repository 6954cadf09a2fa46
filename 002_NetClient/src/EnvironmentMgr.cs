using UnityEngine;

/// <summary>
/// 战斗场景环境
/// A battle or guild stage starts from the neutral scene look. The main city's
/// weather (CityWeatherManager) leaves its brightness, bloom, flare, reflection and tint in the
/// global shader values, so Init puts them back to neutral once the stage's environment box is
/// in place.
/// </summary>
public class EnvironmentMgr : Singleton<EnvironmentMgr>
{
    public void Init()
    {
        Shader.SetGlobalFloat(CityWeatherManager.BRIGHTNESS, 1f);
        Shader.SetGlobalFloat(CityWeatherManager.LIGHT_BLOOM, 0f);
        Shader.SetGlobalFloat(CityWeatherManager.FLARE_STRENGTH, 1f);
        Shader.SetGlobalFloat(CityWeatherManager.OCEAN_REFLECTION, 1f);
        Shader.SetGlobalColor(CityWeatherManager.TINT, Color.white);
    }
}
