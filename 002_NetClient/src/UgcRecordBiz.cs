/*
 * Keeps the UGC fight record list, read once from the map interface at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class UgcRecordBiz : CatBizBase
{
    public List<UgcFightRecords> ugcFightRecords = new List<UgcFightRecords>();
    public UgcRecordBiz(IUGCMapInterface _ugcMapData)
    {
        ugcFightRecords = _ugcMapData.GetRecordsList();
    }

}
