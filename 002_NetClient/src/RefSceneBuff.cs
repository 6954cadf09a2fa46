/*
 * Defines scene buff rows loaded from SQLite and spawns them in the current dungeon stage.
 * CreateSceneBuff looks up the row and enforces its ceiling. It then builds a GameObject with a
 * SceneBuffController, can drop it onto the ground, and registers it with the stage's BattleMgr,
 * the same manager it asks for the ceiling count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefSceneBuff : CatConfigDataBase<RefSceneBuff>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id; 

    public int effectId;
    public List<int> buffId;
    public List<int> dotId;
    public List<int> shieldId;
    public int healPer;
    public int healVal;
    public int castRadius;
    public SceneBuffEffectTarget target;
    public int effectRadius;
    public int duration;
    public int ceiling;
    public string name;
    public Vector3 fix;
    public string miniMapIcon;

    static public RefSceneBuff GetRefData(int _id)
    {
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefSceneBuff doesn't exist key : {0}", _id));
            refData = new RefSceneBuff();
        }
        return refData;
    }

    static public void CreateSceneBuff(int _scene_buff_id, Vector3 _create_pos, int _skillLevel = 1, bool _isGroundHeight = false)
    {
        RefSceneBuff sceneBuff = GetRefData(_scene_buff_id);
        // GetRefData returns a new default instance for a missing id, so Id 0 marks an unknown
        // buff and nothing is spawned.
        if (sceneBuff.Id == 0)
            return;

        // A ceiling of 0 or less means no limit. With a ceiling of 3 and three buffs of this id
        // already active, the call returns without spawning.
        if (sceneBuff.ceiling > 0 && DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.GetSceneBuffNumById(_scene_buff_id) >= sceneBuff.ceiling)
        {
            return;
        }

        GameObject buffObject = new GameObject();
        SceneBuffController sceneBuffController = (SceneBuffController)buffObject.AddMissingComponent<SceneBuffController>();
        // The controller stays disabled while Initialize runs and is enabled only after it has its
        // data and skill level.
        sceneBuffController.enabled = false;
        sceneBuffController.Initialize(RefSceneBuff.GetRefData(_scene_buff_id), _skillLevel);
        sceneBuffController.enabled = true;
        if (_isGroundHeight)
        {
            // The ray starts 5 units above the requested point and reaches 120 units down on the
            // ground layers. For (10, 2, 4) with ground at y 0.5 the buff lands at (10, 0.5, 4);
            // with no hit the position is kept.
            Ray ray = new Ray(_create_pos + new Vector3(0f, 5, 0), Vector3.down);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 120, Layer.GroundMask))
            {
                _create_pos = new Vector3(_create_pos.x, hitInfo.point.y, _create_pos.z);
            }
        }
        buffObject.transform.position = _create_pos;
        buffObject.name = "SceneBuff" + _scene_buff_id;
        buffObject.SetActive(true);
        DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr.AddSceneBuff(sceneBuffController);
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        effectId = SQLite3.ColumnInt(stmt, 1);
        String2IntList(ref buffId, SQLite3.ColumnString(stmt, 2));
        String2IntList(ref dotId, SQLite3.ColumnString(stmt, 3));
        String2IntList(ref shieldId, SQLite3.ColumnString(stmt, 4));
        healPer = SQLite3.ColumnInt(stmt, 5);
        healVal = SQLite3.ColumnInt(stmt, 6);
        castRadius = SQLite3.ColumnInt(stmt, 7);
        target = (SceneBuffEffectTarget)Enum.Parse(typeof(SceneBuffEffectTarget), SQLite3.ColumnString(stmt, 8), true);
        effectRadius = SQLite3.ColumnInt(stmt, 9);
        duration = SQLite3.ColumnInt(stmt, 10);
        ceiling = SQLite3.ColumnInt(stmt, 11);
        name = SQLite3.ColumnString(stmt, 12);
        fix = String2Vector3(SQLite3.ColumnString(stmt, 13));
        miniMapIcon = SQLite3.ColumnString(stmt, 14);
    }
}
