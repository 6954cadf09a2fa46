/*
 * Keeps per-quality-level tuning values in an asset loaded from Resources at Config/CatQuality,
 * one QualityData per Unity quality level name. The constructor seeds one entry per name in
 * QualitySettings.names, and GetQualityData finds an entry by that name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QualityData
{
    public string qualityLevel;
    public int frameRate = 60;
    public float grassDetailDistance = 33.0f;
    public float mechLightDistance = 10.0f;
    
    public bool ui_hd = true;
}

public class CQuality : ScriptableObject
{
    public List<QualityData> CatGameQualityDatas = new List<QualityData>();
    public CQuality()
    {
        string[] qualitylevels = UnityEngine.QualitySettings.names;
        for (int i = 0; i < qualitylevels.Length; i++)
        {
            QualityData data = new QualityData();
            data.qualityLevel = qualitylevels[i];
            // Only Low, Med and High get their own grass distance (1, 18, 33); other level names
            // keep the default 33.
            if (qualitylevels[i] == "Low")
            {
                data.grassDetailDistance = 1f;
            }
            else if (qualitylevels[i] == "Med")
            {
                data.grassDetailDistance = 18f;
            }
            else if (qualitylevels[i] == "High")
            {
                 data.grassDetailDistance = 33f;
            }
            
            CatGameQualityDatas.Add(data);
        }
    }

    private static string QualityPath = "Config/CatQuality";

    public static CQuality GetCatQualitySetting()
    {
        // Loads on every call without caching; a missing asset is logged and null is returned.
        CQuality CatQualitySetting = Resources.Load(QualityPath) as CQuality;
        if (CatQualitySetting == null)
        {
            CatDebugger.LogError("没有找到质量配置文件!");
        }
        return CatQualitySetting;
    }

    public QualityData GetQualityData(string _qualityLevel)
    {
        for (int i = 0; i < CatGameQualityDatas.Count; i++)
        {
            // Linear search by exact name; the first match wins, and no match logs an error and
            // returns null.
            if (CatGameQualityDatas[i].qualityLevel.ToString() == _qualityLevel)
            {
                return CatGameQualityDatas[i];
            }
        }
        CatDebugger.LogError(string.Format("没有这个质量等级:{0}",_qualityLevel));
        return null;
    }
}
