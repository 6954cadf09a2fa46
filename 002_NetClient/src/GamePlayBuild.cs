/*
 * Runs a world-map building that opens one game mode. Init turns the building's item type into a
 * play mode and a gameplay table id, then creates the name label and a red-point bubble once each,
 * and subscribes the bubble to GamePlayerIsRedPoint messages. Red-point messages, CheckRedPoint
 * and clicks are all keyed by the play mode Init stored, so Init must run before any of them.
 * CreateHero is a separate helper that spawns an actor model under a given parent.
 */
using UnityEngine;
using System;

public class GamePlayBuild : WorldMapBuild
{
    private WorldBuildITemType type;
    /// <summary>
    /// Set only as a side effect of GetGamePlayId; SetRedPoint, CheckRedPoint and OnClick all read
    /// it.
    /// </summary>
    private PlayModeType _type;

    private PlayModeSelectionBiz biz;

    private GamePlayRedBubble redBubble;

    public GamePlayBuild()
    {
    }
    
    protected override void Awake()
    {
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the registration made when Init creates the red bubble, so a destroyed
        // building stops receiving red-point messages.
        WinMsg.UnregisterMsg (WinMsgType.GamePlayerIsRedPoint, SetRedPoint);
    }

	public void RestGamePlayBuild(){
		// redBubble is created in Init, so this needs Init to have run first.
		redBubble.RedPointIsvisible(false);
	}

    public void Init(RefWorldBuilds refData, GameObject parent)
    {
		type = refData.itemType;
		// Must come before anything reads _type, because this call is what sets it.
		int gamePlayId = GetGamePlayId(type);
        biz = new PlayModeSelectionBiz();
        if(nameCtrl == null)
        {
			RefGamePlay playData = RefGamePlay.GetRefData (gamePlayId);
			string gamePlayName = GameMessage.GetLang (playData.gamePlayName);
		
			GameObject namePoint = parent.transform.Find("NamePoint").gameObject;
			nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();
			nameCtrl.Init(gamePlayName, namePoint.transform,OnClick);
			nameCtrl.name = refData.buildGoName;
		}

		if(redBubble == null)
		{
			GameObject namePoint = parent.transform.Find("RedPoint").gameObject;
            redBubble = WorldMapBuildingNameCtrlMgr.RequireGamePlayRedBubble();
			redBubble.Init(namePoint.transform);
			redBubble.name = refData.buildGoName + "_redBubble";
			// Registered inside the null check so repeated Init calls do not add the handler
			// twice.
			WinMsg.RegisterMsg (WinMsgType.GamePlayerIsRedPoint, SetRedPoint);
		}
		redBubble.RedPointIsvisible (false);

	}

    public void CheckRedPoint()
    {
        biz.CheckRedPoint(_type);
    }

	public void SetRedPoint(params object[] objs)
	{
		// objs[0] carries the play mode and objs[1] the visibility flag, as RobModel and
		// ServersNotifyModel send them; a trial message, for example, returns early on the rob
		// building.
		PlayModeType playType = (PlayModeType)(Int32)objs[0];
		if (playType != _type)
			return;
		if (redBubble != null)
		{
			bool isDone = (bool)objs[1];
			redBubble.RedPointIsvisible(isDone);
		}
	}

    public GameObject CreateHero(int actorId, GameObject parent)
	{
		RefActor refData = RefActor.GetRefData(actorId);
		GameObject m_Prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refData.ModelId);
		GameObject m_PlayerObj = GameObject.Instantiate(m_Prefab, Vector3.zero, Quaternion.identity);
		SFXEventHelper m_Sefx = UGUITool.AddMissingComponent< SFXEventHelper >(m_PlayerObj);
		RobBattleActor m_Actor = UGUITool.AddMissingComponent< RobBattleActor >(m_PlayerObj);
		m_PlayerObj.SetActive(true);
		// The scale is the table's HeroInfoWinActorScale times 0.15, so a table value of 2 gives a
		// uniform scale of 0.3.
		m_PlayerObj.transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.one * refData.HeroInfoWinActorScale *0.15f );
		m_Actor.Exhibition(refData.ModelId);
		m_Actor.SwitchMat(refData.ModelId, false, refData );
		return m_PlayerObj;
	}

    //根据玩法类型找玩法Id
    private int GetGamePlayId(WorldBuildITemType type)
    {
        // Each listed type sets _type and returns its id, e.g. Tower gives PlayModeType.tower and
        // 5; any other type returns 0 and leaves _type unchanged.
        switch (type)
        {
            //竞技场
		case WorldBuildITemType.AsyncArena:
                {
					_type = PlayModeType.asyncArena;
                    return 1;
                }
			//首领挑战
			case WorldBuildITemType.Boss:
                {
					_type = PlayModeType.boss;
                    return 2;
                }
			//副本试炼
			case WorldBuildITemType.Trial:
                {
					_type = PlayModeType.trial;
                    return 3;
                }
			//收集兑换
			case WorldBuildITemType.Rob:
                {
					_type = PlayModeType.rob;
                    return 4;
                }
			//无尽塔
			case WorldBuildITemType.Tower:
                {
					_type = PlayModeType.tower;
                    return 5;
                }
			//逐鹿
			case WorldBuildITemType.Duelist:
                {
					_type = PlayModeType.duelist;
                    return 6;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    protected override bool OnClick()
    {
        // When the base click check returns true, the mode is not opened and false is returned.
        if (base.OnClick())
            return false;
        if (biz != null)
            biz.OpenPlayMode(_type);
        return true;
    }
}
