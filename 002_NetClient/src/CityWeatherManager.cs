using UnityEngine;

/// <summary>
/// 主城天气
/// The city's look, kept as global shader values (brightness, bloom, flare, ocean
/// reflection, tint) and the shadow strength of the city's lights. The values set in the scene are
/// the defaults; the luck draw darkens and tints the city and eases back, and ResetShadowStrength
/// gives the shadows their scene value again.
/// </summary>
public class CityWeatherManager : SingletonMonoBehaviour<CityWeatherManager>
{
    public const string BRIGHTNESS = "_TotalBrightness";
    public const string LIGHT_BLOOM = "_LightBloom";
    public const string FLARE_STRENGTH = "_FlareStrength";
    public const string OCEAN_REFLECTION = "_OceanReflection";
    public const string TINT = "_SelectedTint";

    [SerializeField] private float totalBrightness = 1f;
    [SerializeField] private float lightBloom = 0f;
    [SerializeField] private float flareStrength = 1f;
    [SerializeField] private float shadowStrength = 1f;
    [SerializeField] private float oceanReflection = 1f;
    [SerializeField] private Color selectedTint = Color.white;

    private float defaultShadowStrength;
    private Light[] cityLights;

    public float TotalBrightness
    {
        get { return totalBrightness; }
        set { totalBrightness = value; Shader.SetGlobalFloat(BRIGHTNESS, value); }
    }

    public float LightBloom
    {
        get { return lightBloom; }
        set { lightBloom = value; Shader.SetGlobalFloat(LIGHT_BLOOM, value); }
    }

    public float FlareStrength
    {
        get { return flareStrength; }
        set { flareStrength = value; Shader.SetGlobalFloat(FLARE_STRENGTH, value); }
    }

    public float OceanReflection
    {
        get { return oceanReflection; }
        set { oceanReflection = value; Shader.SetGlobalFloat(OCEAN_REFLECTION, value); }
    }

    public Color SelectedTint
    {
        get { return selectedTint; }
        set { selectedTint = value; Shader.SetGlobalColor(TINT, value); }
    }

    public float ShadowStrength
    {
        get { return shadowStrength; }
    }

    protected override void Awake()
    {
        base.Awake();
        cityLights = GetComponentsInChildren<Light>(true);
        defaultShadowStrength = shadowStrength;
        // The scene's values become the shader's at start.
        TotalBrightness = totalBrightness;
        LightBloom = lightBloom;
        FlareStrength = flareStrength;
        OceanReflection = oceanReflection;
        SelectedTint = selectedTint;
        SetShadowStrength(shadowStrength);
    }

    /// <summary>
    /// Shadow strength of every city light, 0 (no shadows) to 1.
    /// </summary>
    public void SetShadowStrength(float _strength)
    {
        shadowStrength = Mathf.Clamp01(_strength);
        for (int i = 0; i < cityLights.Length; i++)
        {
            if (cityLights[i] != null)
            {
                cityLights[i].shadowStrength = shadowStrength;
            }
        }
    }

    public void ResetShadowStrength()
    {
        SetShadowStrength(defaultShadowStrength);
    }
}
