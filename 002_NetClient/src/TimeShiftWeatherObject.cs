/*
 * Hides its GameObject on any frame in which the current stage reports InShowTime as true; it has
 * no code to turn itself back on.
 */
using UnityEngine;
using static Stage;

public class  TimeShiftWeatherObject: TimeShiftBaseObject
{
    
    public SpaceTimeType spaceTimeType;

    public TimeShiftManager timeShiftManager;

    protected override void Awake()
    {
    }

    protected override void Start()
    {
        if(timeShiftManager==null)
        {
            // When no manager is assigned in the Inspector, this uses the first TimeShiftManager
            // found.
            timeShiftManager = GameObject.FindObjectOfType<TimeShiftManager>();
        }
    }

    protected override void Update()
    {
        if (SingletonMonoBehaviour<CatGame>.Instance == null)
	        return;

        if(Singleton<StageMgr>.Instance.Stage != null)
        {
            if(Singleton<StageMgr>.Instance.Stage.InShowTime.Value)
            {
                gameObject.SetActive(false);
            }
        }
    }

    protected override void OnDestroy()
    {

    }
    
}
