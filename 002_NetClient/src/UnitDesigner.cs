/*
 * Places one unit in a stage layout in the scene. It holds a UnitData and its designer fields.
 * SaveData copies the transform into the data, moves its ids into the owning stage's id range and
 * writes it through DataService. DeleteData removes the data record.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitDesigner : MonoBehaviour
{
    [HideInInspector]
    public int ActorId;
    [HideInInspector]
    public EActorType Actortype;
    [HideInInspector]
    public string ActorName;
    [HideInInspector]
    public int mapTriggerID;
    [HideInInspector]
    public float ScaleMultiple;
    [HideInInspector]
    public MonsterShowType ShowType;
    [HideInInspector]
    public EFighterType FighterType;
    [HideInInspector]
    public ActorMatType MaterialType;
    [HideInInspector]
    public int GroupId;
    [HideInInspector]
    public List<int> DropIds = new List<int>();

    [HideInInspector]
    public GameObject _pos;

    public StageDesigner stageDesigner;
    public UnitData data;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; this ensures SaveData
    /// has data to fill.
    /// </summary>
    void Reset()
    {
        if (data == null)
            data = new UnitData();
    }

    void Start()
    {

    }


    void Update()
    {

    }


    public int SaveData(DataService _ds)
    {
        RaycastHit _hit = new RaycastHit();
        Ray ray;

        if (data.ShowType == MonsterShowType.Special)
        {
            // For Special units the ground is checked under PositionAfterBorn, and for others
            // under the current position, casting down from 50 units above.
            ray = new Ray(data.PositionAfterBorn + new Vector3(0, 50, 0), Vector3.down);
        }
        else
        {
            ray = new Ray(this.transform.position + new Vector3(0, 50, 0), Vector3.down);
        }

        Physics.Raycast(ray, out _hit, float.MaxValue, Layer.GroundMask);

        // Missing ground only logs an error; the unit is still saved.
        if (_hit.collider == null)
        {
            CatDebugger.LogError(string.Format("Id : {0}  的怪物布到了地板外面,请注意!", data.Id));
        }

        data.Position = transform.position;
        data.EulerAngles = transform.eulerAngles;
        data.Scale = transform.localScale;

        // The id becomes stage id times 10000 plus its last four digits. For stage 12 and id 30005
        // this gives 120005, and saving again keeps 120005.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        data.StageId = stageDesigner.stageData.Id;

        // A MapTriggerId of 0 is left unchanged; any other value gets the same stage prefix.
        if (data.MapTriggerId != 0)
        {
            data.MapTriggerId = stageDesigner.stageData.Id * 10000 + data.MapTriggerId % 10000;
        }

        _ds.CreateTable<UnitData>();

        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }

}
