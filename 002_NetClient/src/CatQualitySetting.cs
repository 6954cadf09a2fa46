using System;
using UnityEngine;

/// <summary>
/// The graphics quality the player picked (low, medium, high), kept in the local settings. Setting
/// it switches the engine's quality level, applies the level's frame rate from the quality config
/// (Resources Config/CatQuality) and tells the listeners. Before the player picks one, the
/// engine's configured quality level counts.
/// </summary>
public class CatQualitySetting : Singleton<CatQualitySetting>
{
    /// <summary>
    /// The CPU as the platform reports it; coreNum 0 means it did not report.
    /// </summary>
    public struct CpuInfoData
    {
        public int coreNum;
        public long maxHZ;
        public long minHZ;
    }

    const string QualityLevelKey = "CatQualityLevel";

    public event Action<QualityLevel> ChangeQualityLevelEvent;

    private bool cpuInfoRead = false;
    private CpuInfoData cpuInfo;

    public QualityLevel GetQualityLevel()
    {
        if (LocalSave.HasKey(QualityLevelKey))
        {
            return ClampLevel(LocalSave.GetInt(QualityLevelKey));
        }
        return ClampLevel(QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Also called again after every scene load, because loading runs at its own frame rate.
    /// </summary>
    public void SetQualityLevel(QualityLevel _level)
    {
        LocalSave.SetInt(QualityLevelKey, (int)_level);
        QualitySettings.SetQualityLevel((int)_level, true);

        QualityData data = null;
        CQuality config = CQuality.GetCatQualitySetting();
        if (config != null)
        {
            data = config.GetQualityData(_level.ToString());
        }
        // Without a config entry the level runs at the data's default frame rate.
        Application.targetFrameRate = (data ?? new QualityData()).frameRate;

        if (ChangeQualityLevelEvent != null)
        {
            ChangeQualityLevelEvent(_level);
        }
    }

    /// <summary>
    /// Core count and the highest and lowest clock (kHz) as the platform reports them
    /// ("cores;_;_;max;_;_;min"), read once.
    /// </summary>
    public CpuInfoData CpuInfo
    {
        get
        {
            if (!cpuInfoRead)
            {
                cpuInfoRead = true;
                cpuInfo = ParseCpuInfo(Singleton<ThirdPlatformManager>.Instance.GetCPUInfo());
            }
            return cpuInfo;
        }
    }

    static CpuInfoData ParseCpuInfo(string _info)
    {
        CpuInfoData info = new CpuInfoData();
        if (string.IsNullOrEmpty(_info))
        {
            return info;
        }
        string[] parts = _info.Split(new string[] { CONST.SPLIT_INFO }, StringSplitOptions.None);
        if (parts.Length < 3 || !int.TryParse(parts[0], out info.coreNum)
            || !long.TryParse(parts[1], out info.maxHZ) || !long.TryParse(parts[2], out info.minHZ))
        {
            return new CpuInfoData();
        }
        return info;
    }

    static QualityLevel ClampLevel(int _level)
    {
        return (QualityLevel)Mathf.Clamp(_level, (int)QualityLevel.Low, (int)QualityLevel.High);
    }
}
