/*
 * Times queries against the config database held by CatConfigDataMgr. Start opens it and OnDestroy
 * closes its data service. The "begin" button toggles a query on every Update, and "query
 * UnitData" runs a single one. Each query reads StageData 1 and then UnitData, alternating keys 7
 * and 265, and logs the elapsed milliseconds. Further helpers bulk-insert UnitData rows and rename
 * a SkillData record.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class TestSqlitData : MonoBehaviour
{
    public Text DebugText;
    private Stopwatch watch;
    private bool querying = false;
    /// <summary>
    /// Alternates between 7 and 265 on each query.
    /// </summary>
    private int key = 7;
    /// <summary>
    /// These objects are reused and filled in place by Query through ref.
    /// </summary>
    private UnitData unitData = new UnitData();
    private StageData stageData = new StageData();
    /// <summary>
    /// One fixed UnitData row; CreateUnitData executes it 6000 times, adding 6000 identical rows.
    /// </summary>
    private string insertSql = @"INSERT INTO [UnitData] (Name, ActorId, ActorName, Position,EulerAngles,Scale, 
                Actortype,UnitTrigger,UnitTriggerArg, MapTriggerId, Prefab,
                StageId,
                ScaleMultiple,
                DropIDs)
                VALUES ('_unit_1', '206', 'm1', '18.02214;1.345219;-82.66476', '2.504574E-06;-1.363653E-14;4.635288E-13', '1;1;1', 'Mob', 'None', '', '2', 'Race_202', '7', '1.0', NULL);";
    void Start()
    {
        Singleton<CatConfigDataMgr>.Instance.Init(string.Empty);
    }

    void OnEnable()
    {
    }

    void OnDestroy()
    {
        Singleton<CatConfigDataMgr>.Instance.CloseDataService();
    }

    void Update()
    {
        if (querying)
        {
            QueryUnitData();
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10f, 130f, 150f, 50f), "begin"))
        {
            querying = !querying;
        }
        if (GUI.Button(new Rect(10f, 200f, 150f, 50f), "query UnitData"))
        {
            QueryUnitData();
        }
    }

    private void QueryActorData()
    {
        if (Singleton<CatConfigDataMgr>.Instance.Inited)
        {
            // This local shadows the field; Random.Range on ints excludes the maximum, so keys run
            // 1 to 4999.
            int key = Random.Range(1, 5000);
            watch.Reset();
            watch.Start();
            PersonData pedata = PersonData.GetRefData(key);
            ToConsole(pedata.ToString());
            watch.Stop();
            CatDebugger.Log("Query Person elapsed:" + watch.Elapsed.TotalMilliseconds);
        }
    }

    private void QueryUnitData()
    {
        // Queries are skipped until the manager reports it is initialized.
        if (Singleton<CatConfigDataMgr>.Instance.Inited)
        {
            Singleton<CatConfigDataMgr>.Instance.Query<StageData>(ref stageData, 1);
            if (key == 7)
            {
                key = 265;
            }
            else
            {
                key = 7;
            }
            // Timing starts after the StageData query, so only the UnitData query is measured.
            watch = Stopwatch.StartNew();
            watch.Start();
            Singleton<CatConfigDataMgr>.Instance.Query<UnitData>(ref unitData, key);
            watch.Stop();
            CatDebugger.Log("Query UnitData elapsed:" + watch.Elapsed.TotalMilliseconds);
        }
    }

    private void CreateUnitData()
    {
        for (int i = 0; i < 6000; i++ )
        {
            Singleton<CatConfigDataMgr>.Instance.DS.Execute(insertSql);
        }
    }

    private void UpdateSKillData()
    {
        SkillData sdata = SkillData.GetRefData(1);
        sdata.Name = "修改的!";
        // A nonzero result from Update counts as success.
        if (Singleton<CatConfigDataMgr>.Instance.DS.Update(sdata) != 0)
        {
            ToConsole("修改成功!");
        }
    }

    private void ToConsole(string msg)
    {
        // The text is cleared first, so only the latest message is shown, after a leading newline.
        DebugText.text = string.Empty;
        DebugText.text += System.Environment.NewLine + msg;
    }
}
