/*
 * Holds one map trigger's data in the editor and saves it, together with its enter and complete
 * events, through a DataService. SaveData moves every id into the owning stage's range, stage id *
 * 10000 + id % 10000, including ids embedded in event content strings. It then saves each event,
 * rebuilds the event id lists and saves the trigger with this object's transform. With stage 12
 * and a local id of 3 the stored id is 120003, and saving again keeps 120003 because 120003 %
 * 10000 is 3.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class MapTriggerDesigner : MonoBehaviour
{

    /// <summary>
    /// Must be assigned before SaveData; its stageData.Id is the prefix for every saved id.
    /// </summary>
    public StageDesigner stageDesigner;
    public TriggerData data;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the inspector. Existing data is
    /// kept, and a new TriggerData is created only when none exists.
    /// </summary>
    private void Reset()
    {
        if (data == null)
        {
            data = new TriggerData();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Returns the result of saving the trigger itself. A content string that fails to parse throws
    /// partway, after earlier events have already been saved.
    /// </summary>
    public int SaveData(DataService _ds)
    {
        #region 进入触发事件
        // Rebuilt from scratch so that the id list matches EnterEvents in order after remapping.
        data.EnterEventIDs.Clear();
        for (int i = 0; i < data.EnterEvents.Count; i++)
        {
            data.EnterEvents[i].Id = stageDesigner.stageData.Id * 10000 + data.EnterEvents[i].Id % 10000;
            switch (data.EnterEvents[i].EventType)
            {
                case TriggerEventType.OpenDoor:
                    {
                        // OpenDoor and CloseDoor content is a single door id, remapped into the
                        // stage range.
                        int door = System.Int32.Parse(data.EnterEvents[i].EventContent);
                        door = stageDesigner.stageData.Id * 10000 + door % 10000;
                        data.EnterEvents[i].EventContent = door.ToString();
                    }
                    break;

                case TriggerEventType.CloseDoor:
                    {
                        int door = System.Int32.Parse(data.EnterEvents[i].EventContent);
                        door = stageDesigner.stageData.Id * 10000 + door % 10000;
                        data.EnterEvents[i].EventContent = door.ToString();
                    }
                    break;

                case TriggerEventType.BossShow:
                    {
                        // BossShow content is padded to eight comma fields from these defaults.
                        // For example "1,2" with stage 12 becomes "1,2,SkillName,0,0,0,120000,0".
                        // More than eight fields makes CopyTo throw.
                        string[] eventContent = { "0", "0", "SkillName", "0", "0", "0", "0", "0" };
                        string[] strArray = data.EnterEvents[i].EventContent.Split(',');

                        strArray.CopyTo(eventContent, 0);

                        // Field 6 is the boss hero id, the only field remapped.
                        int bossHeroId = System.Int32.Parse(eventContent[6]);
                        bossHeroId = stageDesigner.stageData.Id * 10000 + bossHeroId % 10000;
                        eventContent[6] = bossHeroId.ToString();

                        data.EnterEvents[i].EventContent = eventContent[0] + "," + eventContent[1] + "," + eventContent[2] + "," + eventContent[3] + "," + eventContent[4] + "," + eventContent[5] + "," + eventContent[6] + "," + eventContent[7];

                    }
                    break;

                case TriggerEventType.MoveCamera:
                    {
                        // Needs at least four ';' fields, or indexing throws. Only the first four
                        // are written back and any extras are dropped.
                        string[] strArray = data.EnterEvents[i].EventContent.Split(';');

                        // 摄像机动作目标点ID;摄像机移动速度;动画名称;动画速度
                        int cameraID = System.Int32.Parse(strArray[0]);
                        cameraID = stageDesigner.stageData.Id * 10000 + cameraID % 10000;
                        strArray[0] = cameraID.ToString();

                        data.EnterEvents[i].EventContent = strArray[0] + ";" + strArray[1] + ";" + strArray[2] + ";" + strArray[3];
                    }
                    break;


                case TriggerEventType.SceneBuff:
                    {
                        // SceneBuff content is a single buff id, remapped into the stage range.
                        int buffId = System.Int32.Parse(data.EnterEvents[i].EventContent);
                        buffId = stageDesigner.stageData.Id * 10000 + buffId % 10000;
                        data.EnterEvents[i].EventContent = buffId.ToString();
                    }
                    break;

            }
            _ds.CreateTable<TriggerEventData>();
            // Saved under the remapped id, so re-saving overwrites the same record.
            _ds.Save(data.EnterEvents[i], data.EnterEvents[i].Id);

            data.EnterEventIDs.Add(data.EnterEvents[i].Id);
        }
        #endregion
        #region 完成触发事件
        // Same rules and remapping as the enter events above, applied to the complete events.
        data.CompleteEventIDs.Clear();
        for (int i = 0; i < data.CompleteEvents.Count; i++)
        {
            data.CompleteEvents[i].Id = stageDesigner.stageData.Id * 10000 + data.CompleteEvents[i].Id % 10000;
            switch (data.CompleteEvents[i].EventType)
            {
                case TriggerEventType.OpenDoor:
                    {
                        int door = System.Int32.Parse(data.CompleteEvents[i].EventContent);
                        door = stageDesigner.stageData.Id * 10000 + door % 10000;
                        data.CompleteEvents[i].EventContent = door.ToString();
                    }
                    break;

                case TriggerEventType.CloseDoor:
                    {
                        int door = System.Int32.Parse(data.CompleteEvents[i].EventContent);
                        door = stageDesigner.stageData.Id * 10000 + door % 10000;
                        data.CompleteEvents[i].EventContent = door.ToString();
                    }
                    break;

                case TriggerEventType.BossShow:
                    {
                        string[] eventContent = { "0", "0", "SkillName", "0", "0", "0", "0", "0" };
                        string[] strArray = data.CompleteEvents[i].EventContent.Split(',');

                        strArray.CopyTo(eventContent, 0);

                        int bossHeroId = System.Int32.Parse(eventContent[6]);
                        bossHeroId = stageDesigner.stageData.Id * 10000 + bossHeroId % 10000;
                        eventContent[6] = bossHeroId.ToString();

                        data.CompleteEvents[i].EventContent = eventContent[0] + "," + eventContent[1] + "," + eventContent[2] + "," + eventContent[3] + "," + eventContent[4] + "," + eventContent[5] + "," + eventContent[6] + "," + eventContent[7];

                    }
                    break;

                case TriggerEventType.MoveCamera:
                    {
                        string[] strArray = data.CompleteEvents[i].EventContent.Split(';');

                        // 摄像机动作目标点ID;摄像机移动速度;动画名称;动画速度
                        int cameraID = System.Int32.Parse(strArray[0]);
                        cameraID = stageDesigner.stageData.Id * 10000 + cameraID % 10000;
                        strArray[0] = cameraID.ToString();

                        data.CompleteEvents[i].EventContent = strArray[0] + ";" + strArray[1] + ";" + strArray[2] + ";" + strArray[3];
                    }
                    break;


                case TriggerEventType.SceneBuff:
                    {
                        int buffId = System.Int32.Parse(data.CompleteEvents[i].EventContent);
                        buffId = stageDesigner.stageData.Id * 10000 + buffId % 10000;
                        data.CompleteEvents[i].EventContent = buffId.ToString();
                    }
                    break;

            }
            _ds.CreateTable<TriggerEventData>();
            _ds.Save(data.CompleteEvents[i], data.CompleteEvents[i].Id);

            data.CompleteEventIDs.Add(data.CompleteEvents[i].Id);
        }
        #endregion
        _ds.CreateTable<TriggerData>();

        // The transform is captured at save time, so moving the object has no effect until the
        // next save.
        data.Position = transform.position;
        data.EulerAngles = transform.eulerAngles;
        data.Scale = transform.localScale;

        for (int i = 0; i < data.Doors.Count; i++)
        {
            // Door references are remapped in place, like the event ids.
            data.Doors[i] = stageDesigner.stageData.Id * 10000 + data.Doors[i] % 10000;
        }

        // The trigger id is remapped last and used as the save key.
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        return _ds.Save(data, data.Id);
    }

    /// <summary>
    /// Passes only the trigger record; event records written by SaveData are not passed here.
    /// </summary>
    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }
}
