/*
 * Scene component that holds a powder keg's settings and writes them, with the object's transform,
 * to a stage data store or deletes them from it.
 */
using UnityEngine;

public class PowderKegDesigner : MonoBehaviour
{
    [HideInInspector]
    public PowderKegData data;

    [HideInInspector]
    public StageDesigner stageDesigner;

    public float AttackRadius;

    public float DamagePer;

    public string guid;

	void Reset () {
        // Creates data only when none exists, so existing values are kept.
        if (data == null)
        {
            data = new PowderKegData();
        }
	}

    public int SaveData(DataService _ds)
    {
        // Keeps the last four digits as the keg's index within the stage: stage 5 with Id 7 gives
        // 50007.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        data.Pos = transform.position;
        data.Eur = transform.eulerAngles;
        data.Scale = transform.localScale;
        data.AttackRadius = AttackRadius;
        data.damagePer = DamagePer;
        data.guid = guid;
        _ds.CreateTable<PowderKegData>();
        return _ds.Save(data, data.Id);
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
