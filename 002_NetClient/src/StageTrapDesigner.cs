/*
 * Stage-editor component for a trap. UpdateData copies the trap id, fighter type and transform
 * into data and renames the object to match. SaveData refreshes only the transform and the
 * stage-prefixed Id before writing through DataService, so the name, trap id and fighter type come
 * from the last UpdateData.
 */
using UnityEngine;
using System;

public class StageTrapDesigner : MonoBehaviour {

    [HideInInspector]
    public StageDesigner stageDesigner;

    [HideInInspector]
    public StageTrapData data;

    public static StageTrapDesigner Current;


    [HideInInspector]
    public EFighterType FighterType;


    [HideInInspector]
    public EditTrapStep editTraoStep;

    [HideInInspector]
    public int trapId = 0;

    void Reset()
    {
        if (data == null)
        {
            data = new StageTrapData();
        }
    }

    public void UpdateData()
    {
        #region 同步命名信息
        // The name is rewritten before data.trapId is overwritten, because the "#T#" marker is
        // matched against the old id: "Trap#T#3" with trapId 7 becomes "Trap#T#7".
        gameObject.name = gameObject.name.Replace("#T#" + data.trapId.ToString(), "#T#" + trapId.ToString());
        data.Name = gameObject.name;
        #endregion

        data.trapId = trapId;

        data.FighterType = FighterType;

        data.Position = transform.position;
        data.Direction = transform.eulerAngles;

        data.scale = transform.localScale;
    }

    public int SaveData(DataService _ds)
    {
        data.Position = transform.position;
        data.Direction = transform.eulerAngles;
        data.scale = transform.localScale;

        // Stage Id above the low four digits of the current Id, e.g. stage 12 with Id 3 gives
        // 120003.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
       
        _ds.CreateTable<StageTrapData>();
        
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }

    public enum EditTrapStep
    {
        Position,
        Direction,
        Finish
    }
}
