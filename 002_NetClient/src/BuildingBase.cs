/*
 * Wraps one building's runtime data together with its config row, both looked up by the same
 * building id. The constructor also picks a function handler from that id. OpenFunctionList later
 * runs the handler and plays the configured sound. Red-dot state is a reactive flag that starts
 * false, and unlock state is derived from the level. Subclasses add upgrade or station behaviour
 * on top.
 */
using UniRx;
using UnityEngine;
using NetClient;

public class BuildingBase : IDefaultHandle
{
    public BuildingBase(BuildingData _data)
    {
        // Assigned before InitFunction, which reads buildingData.buildingId to choose the handler.
        buildingData = _data;
        buildingInfo = RefBuildingInfo.GetRefData(_data.buildingId);
        mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        redpointState = new ReactiveProperty<bool>(false);
        InitFunction(buildingData);
    }
    /// <summary>
    /// Stays null for any id not matched in InitFunction; such buildings have no function list.
    /// </summary>
    private IBuildingHandle buildingHandle;
    protected MainCityModel mainCityModel;

    /// <summary>
    /// 建筑物信息记录 
    /// </summary>
    private BuildingData buildingDataValue;
    public BuildingData buildingData
    {
        get
        {
            return buildingDataValue;
        }
        private set
        {
            buildingDataValue = value;
        }
    }
    
	/// <summary>
    /// 配置文件信息记录 
    /// </summary>
    private RefBuildingInfo buildingInfoValue;
    public RefBuildingInfo buildingInfo
    {
        get
        {
            return buildingInfoValue;
        }
        private set
        {
            buildingInfoValue = value;
        }
    }

    /// <summary>
    /// The building windows name the data and the config row BData and BuildingInfo.
    /// </summary>
    public BuildingData BData { get { return buildingDataValue; } }

    public RefBuildingInfo BuildingInfo { get { return buildingInfoValue; } }

    /// <summary>
    /// The building's production state (what a production building has stored for collecting),
    /// kept by the production model per building id.
    /// </summary>
    public ProduceData PData { get { return Singleton<PersistentMgr>.Instance.GetInterface<IProduceData>().AddProduceData(buildingDataValue.buildingId); } }


    /// <summary>
    /// A building counts as unlocked from level 1 up. Level 0 means it still needs unlocking.
    /// </summary>
    public bool isUnLocked
    {
        get
        {
            return buildingData.level.Value > 0;
        }
    }
    private ReactiveProperty<bool> redpointStateValue;
    public ReactiveProperty<bool> redpointState
    {
        get
        {
            return redpointStateValue;
        }

        private set
        {
            redpointStateValue = value;
        }
    }

    /// <summary>
    /// Guards the null handler so buildings without a function only log a message and never reach
    /// Execute.
    /// </summary>
    public virtual void OpenFunctionList()
    {
        if (buildingHandle == null)
        {
            CatDebugger.Log("<color=yellow> 这个建筑没有任何功能!</color>");
            return;
        }
        ExcuteOpenFunctionList();
    }

    private void InitFunction(BuildingData _data)
    {
        // The building id is cast directly to BuildingType, so ids and enum values must match. Any
        // id not listed leaves the handler null.
        switch ((BuildingType)_data.buildingId)
        {
            case BuildingType.AdministrationHall:
                buildingHandle = new AdministrationHallSubject();
                break;
            case BuildingType.HeroHall:
                buildingHandle = new LuckDrawSubject();
                break;
            case BuildingType.CrystalCollector:
                buildingHandle = new CrystalCollectSubject();
                break;
            case BuildingType.LifeSpring:
                buildingHandle = new LifeSprintSubject();
                break;
            case BuildingType.EnergySpring:
                buildingHandle = new EnergySpringSubject();
                break;
            case BuildingType.WarCollege:
                buildingHandle = new PVPStudySubject();
                break;
            case BuildingType.BeastTraining:
                buildingHandle = new PVEStudySubject();
                break;
            case BuildingType.Union:
                buildingHandle = new GuildSubject();
                break;
            case BuildingType.MysteryStore:
                buildingHandle = new MysterStoreSubject();
                break;
            case BuildingType.Smelter:
                buildingHandle = new SmeltSubject();
                break;
            case BuildingType.Tavern:
                buildingHandle = new TavernSubject();
                break;
            case BuildingType.FloatIsland:
                buildingHandle = new FloatIslandSubject();
                break;
            case BuildingType.ActivityHall:
                buildingHandle = new ActivitySubject();
                break;
            case BuildingType.Mail:
                buildingHandle = new MailBoxSubject();
                break;
            case BuildingType.Rank:
                buildingHandle = new RankSubject();
                break;
        }

    }

    private void ExcuteOpenFunctionList()
    {
        // The handler receives this building. The click sound plays only after it, and only when
        // the config row has a sound path.
        buildingHandle.Execute(this);

        if (!string.IsNullOrEmpty(buildingInfo.SoundPath))
            FMODBankManager.GetInstances().PlayOneShot(buildingInfo.SoundPath, Vector3.one);
    }


}
