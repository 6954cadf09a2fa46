/*
 * Builds the logic objects for the main city's buildings from the data interface and exposes them
 * per type and as one list. CreateAllBuilding turns each BuildingData into its typed object
 * through CreateBuildingBiz, then raises CreatBuildingEvent once per object. GetBuildingBiz maps a
 * BuildingType back to its property. A team-level subscription finds level-0 buildings whose
 * unlock requirement is now met and reports their ids in one BuildingWaitForUnLock message. A
 * private routine merges the meshes of game objects whose renderers use the same set of material
 * names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

public class MainCityBiz
{
	private IMainCityData iMainCityData;

	/// <summary>
	/// 创建城市建筑事件回调
	/// </summary>
	public event BuildingHandler CreatBuildingEvent;
	/// <summary>
	/// 销毁城市建筑事件回调
	/// </summary>
	public event BuildingHandler DestroyBuildingEvent;

	public event BuildingByCombineMeshHandler CreatBuildingByCombineMeshEvent;

	/// <summary>
	/// At most one team-level subscription is kept; AddTeamLevelSubscirbe disposes the old one
	/// before storing a new one.
	/// </summary>
	private IDisposable teamLevelSubcribe;

	/// <summary>
	/// 行政大厅逻辑
	/// </summary>
	public AdminstrationHall AdminstrationHall{ get; private set;}
	/// <summary>
	/// 英雄大厅逻辑
	/// </summary>
	public HeroHall HeroHall{ get; private set;}
	/// <summary>
	/// 水晶收集器逻辑
	/// </summary>
	public CrystalCollector CrystalCollector{ get; private set;}

	public LifeSpring LifeSpring{ get; private set;}
	/// <summary>
	/// 战争学院逻辑
	/// </summary>
	public WarCollege WarCollege{ get; private set;}

	public BeastAssociation BeastAssociation{ get; private set;}
	/// <summary>
	/// 神秘商店逻辑
	/// </summary>
	public MysteryStore MysteryStore{ get; private set;}

	public CrystalBank CrystalBank{ get; private set;}

	public SkyHouse SkyHouse{ get; private set;}

	/// <summary>
	/// Holds the EnergySpring object; GetBuildingBiz returns it for BuildingType.EnergySpring.
	/// </summary>
	public EnergySpring Market{ get; private set;}

	public Tavern Tavern{ get; private set;}

	public Smelter Smelter{ get; private set;}
	
	public Union Union{ get; private set;}
	
	public FloatIsland Wharf{ get; private set;}
	
	public ActivityHall ActivityHall{ get; private set;}

	public MailBox MailBox{ get; private set; }

	public Rank Rank{ get; private set; }

	/// <summary>
	/// Created buildings in creation order; AddBuildingBase keeps each instance in it only once.
	/// </summary>
	private List<BuildingBase> mBuildingBaseList = new List<BuildingBase>();

	public MainCityBiz(IMainCityData _iMainCityData)
	{
		iMainCityData = _iMainCityData;
	}

	public void AddBuildingBase(BuildingBase _buildingBase)
	{
		if(!mBuildingBaseList.Contains(_buildingBase))
		{
			mBuildingBaseList.Add(_buildingBase);
		}
	}

	public List<BuildingBase> GetBuildingBaseList()
	{
		// Returns the live list, not a copy, so changes made by callers change this object's list.
		return mBuildingBaseList;
	}

	public void CreateAllBuilding()
	{
		// Only the list is cleared; a typed property keeps its old object unless the new data has
		// a building of that type.
		mBuildingBaseList.Clear();
		List<BuildingData> mDatas = iMainCityData.GetAllBuildingData();
		for(int i = 0; i < mDatas.Count; i++)
		{
			CreateBuildingBiz(mDatas[i]);
		}
		
		float time11 = Time.realtimeSinceStartup;
		List<BuildingBase> mbuildingBaseList = GetBuildingBaseList();
		// Events are raised only after every building exists, so a handler can already reach the
		// other buildings.
		for(int j = 0; j < mbuildingBaseList.Count; j++)
		{
			if(CreatBuildingEvent != null)
			{
				CreatBuildingEvent(mbuildingBaseList[j]);
			}
		}
		// realtimeSinceStartup is in seconds, so 0.012 elapsed is logged as 12ms.
		CatDebugger.Log("----------------------time:"+((Time.realtimeSinceStartup-time11)*1000)+"ms");
	}

	public BuildingBase GetBuildingBiz(BuildingType _type)
	{
		// Returns null for types without a case and for types whose building has not been created.
		switch(_type)
		{
		case BuildingType.AdministrationHall:
			return AdminstrationHall;
		case BuildingType.HeroHall:
			return HeroHall;
		case BuildingType.CrystalCollector:
			return CrystalCollector;
		case BuildingType.LifeSpring:
			return LifeSpring;
		case BuildingType.WarCollege:
			return WarCollege;
		// BuildingType.BeastTraining maps to the BeastAssociation property.
		case BuildingType.BeastTraining:
			return BeastAssociation;
		case BuildingType.MysteryStore:
			return MysteryStore;
		case BuildingType.EnergySpring:
			return Market;
		case BuildingType.Tavern:
			return Tavern;
		case BuildingType.Smelter:
			return Smelter;
		case BuildingType.Union:
			return Union;
		case BuildingType.FloatIsland:
			return Wharf;
		case BuildingType.ActivityHall:
			return ActivityHall;
		case BuildingType.Mail:
			return MailBox;
		case BuildingType.Rank:
			return Rank;
		default:
			return null;
		}
	}

	public void AddTeamLevelSubscirbe()
	{
		// Disposing first means repeated calls never leave two team-level handlers running.
		if(teamLevelSubcribe != null)
		{
			teamLevelSubcribe.Dispose();
		}
		teamLevelSubcribe = Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x=>
		                                                                         {
			OnTeamLevelChange(x);
		});
	}

	public void RemoveTeamLevelSubscribe()
	{
		if(teamLevelSubcribe != null)
		{
			teamLevelSubcribe.Dispose();
		}
	}

	private void CreateBuildingBiz(BuildingData _data, bool isCombineMeshRender = false)
	{
		// The building id is cast straight to the enum, so ids must match BuildingType values.
		BuildingType type = (BuildingType)_data.buildingId;
		BuildingBase bBase = null;
		switch(type)
		{
		case BuildingType.AdministrationHall:
			AdminstrationHall administrationHall = new AdminstrationHall(_data);
			AdminstrationHall = administrationHall;
			bBase = administrationHall;
			break;
		case BuildingType.HeroHall:
			// If two entries share an id, the property holds the later object, but both distinct
			// instances stay in the list.
			HeroHall heroHall = new HeroHall(_data);
			HeroHall = heroHall;
			bBase = heroHall;
			break;
		case BuildingType.CrystalCollector:
			CrystalCollector crystalCollector = new CrystalCollector(_data);
			CrystalCollector = crystalCollector;
			bBase = crystalCollector;
			break;
		case BuildingType.LifeSpring:
			LifeSpring lifeSpring = new LifeSpring(_data);
			LifeSpring = lifeSpring;
			bBase = lifeSpring;
			break;
		case BuildingType.WarCollege:
			WarCollege warCollege = new WarCollege(_data);
			WarCollege = warCollege;
			bBase = warCollege;
			break;
		case BuildingType.BeastTraining:
			BeastAssociation beastAssociation = new BeastAssociation(_data);
			BeastAssociation = beastAssociation;
			bBase = beastAssociation;
			break;
		case BuildingType.MysteryStore:
			MysteryStore mysteryStore = new MysteryStore(_data);
			MysteryStore = mysteryStore;
			bBase = mysteryStore;
			break;
		case BuildingType.EnergySpring:
			EnergySpring market = new EnergySpring(_data);
			Market = market;
			bBase = market;
			break;
		case BuildingType.Tavern:
			Tavern tavern = new Tavern(_data);
			Tavern = tavern;
			bBase = tavern;
			break;
		case BuildingType.Smelter:
			Smelter smelter = new Smelter(_data);
			Smelter = smelter;
			bBase = smelter;
			break;
		case BuildingType.Union:
			Union union = new Union(_data);
			Union = union;
			bBase = union;
			break;
		case BuildingType.FloatIsland:
			FloatIsland wharf = new FloatIsland(_data);
			Wharf = wharf;
			bBase = wharf;
			break;
		case BuildingType.ActivityHall:
			ActivityHall activityHall = new ActivityHall(_data);
			ActivityHall = activityHall;
			bBase = activityHall;
			break;
		case BuildingType.Mail:
			MailBox mailbox = new MailBox(_data);
			MailBox = mailbox;
			bBase = mailbox;
			break;
		case BuildingType.Rank:
			Rank rank = new Rank(_data);
			Rank = rank;
			bBase = rank;
			break;
		
		}
		// For an id with no case, bBase stays null and nothing is added to the list.
		if(bBase != null)
		{
			AddBuildingBase(bBase);
		}
	}

	private void OnTeamLevelChange(int _level)
	{
		// Only buildings still at level 0 can become unlockable.
		List<BuildingData> datas = iMainCityData.GetAllBuildingData();
		BuildingData buildingData = null;
		RefNormalBuildingRank refNormalBuildingRank = null;
		
		List<int> waitingForSetBuildingEvolveToFreeLockedState = new List<int>();
		
		for(int i = 0; i < datas.Count; i++)
		{
			buildingData = datas[i];
			if(buildingData.level.Value > 0)
			{
				continue;
			}
			
			// Reads the rank row for level 0 of this building. Example: TeamLevelNeed 5 with team
			// level 5 adds the id; with team level 4 it does not.
			refNormalBuildingRank = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(buildingData.buildingId, 0));
			if(refNormalBuildingRank.TeamLevelNeed <= _level)
			{
				waitingForSetBuildingEvolveToFreeLockedState.Add(buildingData.buildingId);
			}
		}
		if(waitingForSetBuildingEvolveToFreeLockedState.Count > 0)
		{
			// All ready ids go in one message, wrapped as a single List<int> argument; nothing is
			// sent when none are ready.
			MsgSender.SendMsg(SendType.BuildingWaitForUnLock, new object[]{waitingForSetBuildingEvolveToFreeLockedState});
		}
	}

	/// <summary>
	/// Groups objects by material names and merges each group's meshes into one new object.
	/// Example: object 0 uses {stone, wood}, object 1 uses {stone}, object 2 uses {wood, stone}.
	/// Objects 0 and 2 form a group; object 1 is left alone.
	/// </summary>
	private void combine2(List<GameObject> goList)
	{
		Dictionary<int, List<MeshRenderer>> renderDic = new Dictionary<int, List<MeshRenderer>>();
		Dictionary<int, List<Material>> materialDic = new Dictionary<int, List<Material>>();
		Dictionary<int, List<string>> materialNameDic = new Dictionary<int, List<string>>();
		for(int j = 0; j < goList.Count; j++)
		{
			List<MeshRenderer> renderList = new List<MeshRenderer>();
			List<Material> materialList = new List<Material>();
			List<string> materialNameList = new List<string>();
			
			renderList.AddRange(goList[j].GetComponentsInChildren<MeshRenderer>());
			
			for(int i = 0; i < renderList.Count; i++)
			{
				materialList.Add(renderList[i].sharedMaterial);
				// Every renderer needs a shared material here, because its name is read.
				materialNameList.Add(renderList[i].sharedMaterial.name);
			}
			
			renderDic.Add(j, renderList);
			materialDic.Add(j, materialList);
			materialNameDic.Add(j, materialNameList);
			
		}
		
		
		Dictionary<int, List<int>> combineGroupDic = new Dictionary<int, List<int>>();
		List<int> firstTransformedList = new List<int>();
		for(int i = 0; i < materialNameDic.Count; i++)
		{
			// An object already placed in a group is skipped, so each group is keyed by its lowest
			// index.
			if(firstTransformedList.Contains(i))
				continue;
			List<string> materialNameList1 = materialNameDic[i];
			
			bool isSimilar = true;
			List<int> combineList = new List<int>();
			
			for(int j = i + 1; j < materialNameDic.Count; j++)
			{
				isSimilar = true;
				List<string> materialNameList2 = materialNameDic[j];
				// Two objects match when their name lists have equal counts and each name of the
				// first appears in the second.
				if(materialNameList1.Count == materialNameList2.Count)
				{
					for(int k = 0; k < materialNameList1.Count; k++)
					{
						if(!materialNameList2.Contains(materialNameList1[k]))
						{
							isSimilar = false;
						}
					}
					if(isSimilar)
					{
						combineList.Add(j);
					}
				}
			}
			// Only groups with at least one partner are merged; objects without a match keep their
			// renderers.
			if(combineList.Count > 0)
			{
				combineGroupDic.Add(i, combineList);
				firstTransformedList.Add(i);
				firstTransformedList.AddRange(combineList);
			}
			
		}
		foreach(var v in combineGroupDic)
		{
			List<GameObject> list = new List<GameObject>();
			List<Material> materialList = new List<Material>();
			// The merged renderer uses the group leader's materials.
			materialList.AddRange(materialDic[v.Key]);
			list.Add(goList[v.Key]);
			
			for(int i = 0; i < v.Value.Count; i++)
			{
				list.Add(goList[v.Value[i]]);
			}
			
			List<MeshFilter> filters = new List<MeshFilter>();
			List<MeshRenderer> renders = new List<MeshRenderer>();
			
			for(int k = 0; k < list.Count; k++)
			{
				filters.AddRange(list[k].GetComponentsInChildren<MeshFilter>());
				renders.AddRange(list[k].GetComponentsInChildren<MeshRenderer>());
			}
			
			CombineInstance[] combine = new CombineInstance[filters.Count];
			
			for (int k = 0; k < filters.Count; k++)
			{
				combine[k].mesh = filters[k].sharedMesh;
				// localToWorldMatrix bakes world placement into the merged vertices, so the new
				// object works at the origin.
				combine[k].transform = filters[k].transform.localToWorldMatrix;
			}
			for(int t = 0; t < filters.Count; t++)
			{
				// Meshes and matrices are already copied into the combine array, so the source
				// filters and renderers can be destroyed now.
				GameObject.DestroyImmediate(filters[t]);
			}
			for(int k = 0; k < renders.Count; k++)
			{
				GameObject.DestroyImmediate(renders[k]);
			}
			
			// The new object has no parent and default transform, which matches the world-space
			// vertices.
			GameObject go = new GameObject();
			MeshFilter newfilter = go.AddComponent<MeshFilter>();
			MeshRenderer newRenderer = go.AddComponent<MeshRenderer>();
			
			newfilter.mesh = new Mesh();
			newfilter.mesh.CombineMeshes(combine);
			
			newRenderer.sharedMaterials = materialList.ToArray();
			
			go.SetActive(true);
		}
	}

	/// <summary>
	/// BuildingHandler is the signature of CreatBuildingEvent and DestroyBuildingEvent.
	/// </summary>
	public delegate void BuildingHandler(BuildingBase _buildingBiz);
	public delegate void BuildingByCombineMeshHandler(Dictionary<int, GameObject> _goDic);
}
