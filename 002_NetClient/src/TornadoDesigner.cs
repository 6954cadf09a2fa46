/*
 * Stage-editor component for a tornado. SaveData copies the Inspector settings, the transform and
 * the target object's position into TornadoData, puts the stage Id in front of the record's Id,
 * and writes it through DataService; DeleteData removes that record.
 */
using UnityEngine;

public class TornadoDesigner : MonoBehaviour
{
    [HideInInspector]
    public TornadoData data;
    [HideInInspector]
    public StageDesigner stageDesigner;
    #region properties 旋风属性
    public float duration;
    public int type;
    public float radius;
    public float delayTime;
    public float controlTime;
    public string guid;
    public GameObject targetPosGo;
    #endregion

    void Reset()
    {
        if (data == null)
        {
            data = new TornadoData();
        }
    }

    public int SaveData(DataService _ds)
    {
        // Low four digits kept under the stage Id: stage 12 with Id 40002 gives 120002.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        data.OriginPos = transform.position;
        data.Scale = transform.localScale;
        // Without a target object, the TargetPos already stored in data is kept.
        if (targetPosGo != null)
        {
            data.TargetPos = targetPosGo.transform.position;
        }

        data.duration = duration;
        data.type = type;
        data.radius = radius;
        data.delayTime = delayTime;
        data.controlTime = controlTime;
        data.guid = guid;

        _ds.CreateTable<TornadoData>();

        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }

}
