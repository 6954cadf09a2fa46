/*
 * Stage-editor component for a scene buff. UpdateData copies the Inspector Id and the position
 * into data, and SaveData puts the stage's Id in front of the record's Id before writing it
 * through DataService.
 */
using UnityEngine;

public class StageSceneBuffDesigner : MonoBehaviour
{
    public StageDesigner stageDesigner;


    [HideInInspector]
    public StageSceneBuffData data;

    public int Id;

    /// <summary>
    /// Creates the record when the component is added or reset in the editor, and keeps one that
    /// already exists.
    /// </summary>
    void Reset()
    {
        if (data == null)
        {
            data = new StageSceneBuffData();
        }
    }

    public void UpdateData()
    {
        data.Id = Id;
        data.Position = transform.position;
    }

    public int SaveData(DataService _ds)
    {
        data.Position = transform.position;
        // Keeps the low four digits and puts the stage Id above them: stage 12 with data.Id 5 or
        // 70005 gives 120005 either way.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;

        _ds.CreateTable<StageSceneBuffData>();

        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }

}
