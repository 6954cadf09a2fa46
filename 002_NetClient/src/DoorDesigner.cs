/*
 * Persists a door placed in the stage designer by copying its transform into a DoorData record,
 * which it saves or deletes through DataService under a stage-prefixed id.
 */
using UnityEngine;
using AR;

public class DoorDesigner : MonoBehaviour {

    public StageDesigner stageDesigner;

	//Relationship
	public DoorData data;

	void Reset()
	{
	
	}

	void Awake ()
	{
        // Keeps data non-null so SaveData can write into it.
        if (data == null)
        {
            data = new DoorData();
        }
	}
	void Start ()
	{
	
	}

	// Update is called once per frame
    void Update()
    {

    }

    public int SaveData( DataService _ds )
	{
		_ds.CreateTable<DoorData>();

		data.Position	= transform.position;
		data.EulerAngles= transform.eulerAngles;
        data.Scale = transform.localScale;

        //通过关卡ID对所有模块进行编号（假定默认每个关卡的数量不都会超过10000）
        data.Id = stageDesigner.stageData.Id * 10000 + data.Id % 10000;
        data.StageId = stageDesigner.stageData.Id;

        return	_ds.Save ( data, data.Id );
    }

    public int DeleteData(DataService _ds)
    {
        return _ds.Delete(data);
    }

}
