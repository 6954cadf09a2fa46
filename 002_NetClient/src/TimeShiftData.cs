/*
 * A serializable set of environment values for one time slot: fog color, distances and density,
 * color tints, weather effects, light curves, sound names, a time range and camera shake settings.
 * Fields marked Obsolete raise compiler warnings wherever code uses them. Field initializers
 * supply the defaults until serialized values replace them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TimeShiftData
{
    public int ID = 0;

    public Color FogColor;

    [System.Obsolete()]
    public float FogMinimum;

    [System.Obsolete()]
    public float FogMaximum;

    public float FogClamp = 0.5F;

    public float FogDistMin = 10;

    public float FogDistMax = 100;

    public float FogDensity = 0.002F;

    public float GrassHeight = 0;

    public Cubemap CubeMap;

    //  新しい城で使われていないフィールド達
    public Color LightColor = new Color(0.5f, 0.5f, 0.5f);
    public Color PointColor = new Color(0.5f, 0.5f, 0.5f);
    public Color AmbientColor = new Color(0.5f, 0.5f, 0.5f);
    public Color WaterColor = new Color(0.5f, 0.5f, 0.5f);
    public Color SpecularColor = new Color(0.5f, 0.5f, 0.5f);
    public Color RimColor = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// The two Sfx colors default to an alpha of 0.5, while the other colors take the Color
    /// constructor's default alpha of 1.
    /// </summary>
    public Color SfxColor1 = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color SfxColor2 = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    [System.Obsolete()]
    public AudioClip AudioClip=null;

    public string ClipName;

    /// <summary>
    /// These lists start empty rather than null, so callers can add to them or iterate them without
    /// a null check.
    /// </summary>
    public List<Transform> WeatherEffect = new List<Transform>();

    public List<AnimationCurve> LightMultiplier = new List<AnimationCurve>();

    public List<string> SoundEffect = new List<string>();

    [System.Obsolete()]
    public Material Skybox=null;

    public Transform WeatherEffectGroundRain;

    // 建物のライトを見えるか見えないか
    public bool isShowLight = false;

    public float MinTime = 0.0f;
    public float MaxTime = 0.0f;

    public bool isMainCameraShake = false;
    public AnimationCurve MainCameraShakeCurve = new AnimationCurve();
}
