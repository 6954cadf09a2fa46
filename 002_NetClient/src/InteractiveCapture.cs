/*
 * Reports UI clicks to a PHP endpoint for player-journey statistics. Each frame Update checks for
 * a left-button press while the 2D UI root's EventSystem has a selected object, and passes that
 * object to SendUseInteractiveDataToPhp. That method sends only when serverSwitch, set earlier by
 * CheckServerSwitch, is true and the character is inside the configured collection window. It then
 * builds the object's hierarchy path with GetGameObjectPath, drops paths on the ignore list loaded
 * in Awake, and posts a delimited record of account, currency, item and hero state. The path and
 * content fields are shared scratch state, reset on each send.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class InteractiveCapture : MonoBehaviour {
    private string path = string.Empty;
    private string content = string.Empty;
    /// <summary>
    /// Starts false, so no click is reported until CheckServerSwitch has found the configured
    /// server and read its flag as 1.
    /// </summary>
    private bool serverSwitch;
    //需忽略统计按钮列表
    List<RefignoreClikeButton> RefignoreClikeButtonList;

    void Awake()
    {
        // Loads the ignore list once, before any click is handled; a null result just turns off
        // the filtering step in SendUseInteractiveDataToPhp.
        RefignoreClikeButtonList = RefignoreClikeButton.GetAllRefignoreClikeButton();
    }

    void Update()
    {
        // Reports on the frame the left button goes down, using whatever object the EventSystem
        // holds as selected at that moment; presses with no EventSystem or no selection are
        // skipped.
        if (Input.GetMouseButtonDown(0) && SingletonMonoBehaviour<UIRootTwoD>.Instance.eventSystem != null 
            && SingletonMonoBehaviour<UIRootTwoD>.Instance.eventSystem.currentSelectedGameObject != null)
        {
            SendUseInteractiveDataToPhp(SingletonMonoBehaviour<UIRootTwoD>.Instance.eventSystem.currentSelectedGameObject);
        }
    }

    /// <summary>
    /// 检查开关
    /// </summary>
    public void CheckServerSwitch()
    {
        // Scans every server entry without stopping, so if several share the configured id the
        // last one decides; if none matches, serverSwitch keeps its previous value.
        for (int i = 0; i < LoginMgr.Instance.allServerList.Count; i++)
        {
            ServerStateData serverData = LoginMgr.Instance.allServerList[i];
            if (serverData.id == ThirdPlatformConfig.ServerID)
            {
                // The entry's ip field serves as the switch here: exactly 1 turns reporting on,
                // any other value turns it off.
                serverSwitch = (LoginMgr.Instance.allServerList[i].ip == 1) ? true : false;
            }
        }
        CatDebugger.LogWarning("---------------------serverSwitch----:" + serverSwitch.ToString());
    }

    /// <summary>
    /// Appends the names of all ancestors of _go to path, root first, each followed by '/', but not
    /// _go's own name. It recurses to the root before appending, which gives the root-first order.
    /// Example for Canvas/Panel/Btn: the call for Btn recurses to Panel, which recurses to Canvas
    /// (no parent, adds nothing); Panel then adds 'Canvas/' and Btn adds 'Panel/'. Because it only
    /// appends, path must be cleared before the call.
    /// </summary>
    public void GetGameObjectPath(GameObject _go)
    {
        if (_go.transform.parent != null)
        {
            GetGameObjectPath(_go.transform.parent.gameObject);
        }
        if (_go.transform.parent != null)
        {
            path += _go.transform.parent.gameObject.name + "/";
        }
    }

    public void SendUseInteractiveDataToPhp(GameObject _go)
    {  
        // Reporting needs serverSwitch plus three conditions: time since CreateRoleTime below
        // DataCollectionTimeLimit days (the value times 1440 minutes, so 3 gives 4320),
        // DataCollectionTimeSwitch equal to 1, and a logged-in character. Both settings default to
        // 0, which gives a 0-minute limit and the switch off, so nothing is sent.
        if (serverSwitch)
        {
            TimeSpan time = TimeUtil.GetCurrentTimeByClient() - CharacterMgr.Instance.CreateRoleTime;
            if (time.TotalMinutes < RefGeneral.GetIntValue("DataCollectionTimeLimit", 0) * 1440 && RefGeneral.GetIntValue("DataCollectionTimeSwitch", 0) == 1 && CharacterMgr.Instance.IsLogined)
            {
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Reset first, since GetGameObjectPath only appends; the result is the slash-separated
        // path ending with the clicked object's own name.
        path = string.Empty;
        GetGameObjectPath(_go);
        path += _go.name;
        //过滤不需统计的按钮
        if (RefignoreClikeButtonList != null)
            for (int i = 0; i < RefignoreClikeButtonList.Count; i++)
            {
                // Exact string match only: a click is skipped if its full path equals an entry's
                // buttonUiPath; parents or prefixes of a listed path do not match.
                if (path == RefignoreClikeButtonList[i].buttonUiPath)
                {
                    return;
                }
            }
        // The record is a flat list of fields, each followed by '|', in a fixed order that a
        // reader has to parse by position, so inserting or reordering fields changes the format.
        content = string.Empty;
        content = content + ThirdPlatformConfig.AccountID.ToString() + "|";                                 //账号ID
        content = content + ThirdPlatformConfig.PlayerID.ToString() + "|";                                  //玩家ID
        content = content + Network.player.ipAddress + "|";                                                 //IP地址
        content = content + ThirdPlatformConfig.Instance.AndroidDeviceName + "|";                           //设备ID
        content = content + ThirdPlatformConfig.ThirdPlatform_Channel + "|";                                //渠道ID

        int time1 = 0;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Seconds from the Unix epoch, taken in local time, to the client's current time,
        // truncated to int; this is the record's timestamp field.
        time1 = (int)(TimeUtil.GetCurrentTimeByClient() - startTime).TotalSeconds;
        content = content + time1.ToString() + "|";
        content = content + path + "|";                                                                     //按钮路径
        content = content + CharacterMgr.Instance.TeamLevel.Value.ToString() + "|";                         //当前玩家等级
        content = content + CharacterMgr.Instance.Exp.Value.ToString() + "|";                               //总经验
        content = content + CharacterMgr.Instance.CombatPower.Value.ToString() + "|";                       // 战力
        content = content + CharacterMgr.Instance.VipLevel.Value.ToString() + "|";                          //Vip等级
        content = content + CharacterMgr.Instance.VipExp.Value.ToString() + "|";                            //Vip经验
        content = content + CharacterMgr.Instance.UgcScore.Value.ToString() + "|";                          //城堡评分
        UGCCultivateModel ugcCultivateModel = PersistentMgr.Instance.GetInterface<UGCCultivateModel>();
        content = content + ugcCultivateModel.castleData.level.ToString() + "|";                            //城堡等级
        content = content + ugcCultivateModel.castleData.experience.ToString() + "|";                       //城堡经验
        content = content + CurrencyMgr.Instance.GoldCount.Value.ToString() + "|";                          //当前城堡金币数
        content = content + CurrencyMgr.Instance.DiamondCount.Value.ToString() + "|";                       //钻石数
        content = content + CurrencyMgr.Instance.CrystalCount.Value.ToString() + "|";                       //建造石
        content = content + CurrencyMgr.Instance.Energy.Value.ToString() + "|";                             //体力数
        content = content + CurrencyMgr.Instance.Vigor.Value.ToString() + "|";                              //精力数
        content = content + CurrencyMgr.Instance.Petroleum.Value.ToString() + "|";                          //石油数 
        content = content + CurrencyMgr.Instance.MagicSpar.Value.ToString() + "|";                          //魔法晶石
        content = content + ItemManager.Instance.GetItemNum(33).ToString() + "|";                           //绿清扫令
        content = content + ItemManager.Instance.GetItemNum(9).ToString() + "|";                            //骰子
        content = content + ItemManager.Instance.GetItemNum(101).ToString() + "|";                          //钥匙
        content = content + ItemManager.Instance.GetItemNum(102).ToString() + "|";                          //金钥匙
        content = content + ItemManager.Instance.GetItemNum(103).ToString() + "|";                          //现金
        content = content + ItemManager.Instance.GetItemNum(104).ToString() + "|";                          //城堡币 
        // Stored camera zoom state, with 2 used when nothing has been saved.
        content = content + LocalSave.GetInt("CameraZoomScaleState", 2).ToString() + "|";                   //镜头缩放状态
        // heroesWritten counts the heroes already written, so ";" is placed between hero records
        // but not before the first one.
        int heroesWritten = 0;
        // Only heroes with a nonzero id that are activated produce a record. Each record holds
        // nine comma-separated fields, and records are joined by ';' after the last '|' field,
        // e.g. 'id,power,lv,exp,star,shard,break,rank,weapon;id,...'. With no qualifying hero, the
        // content simply ends with '|'.
        for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
        {
            HeroModule.BoHeroInfoStruct dataModel = HeroModule.BizHero.GetBoHeroData(GeneralDefine.HeroList[i]);
            if (dataModel.id != 0)
            {
                if (dataModel.actived)
                {
                    if (heroesWritten != 0)
                    {
                        content += ";";
                    }
                    content = content + dataModel.id.ToString() + ",";//英雄id
                    content = content + dataModel.fightPower.ToString() + ",";//英雄战力
                    content = content + dataModel.level.ToString() + ",";//等级
                    content = content + dataModel.exp.ToString() + ",";//经验
                    content = content + dataModel.starLevel.ToString() + ",";//星级
                    content = content + dataModel.shardCount.ToString() + ",";//现有碎片数
                    content = content + dataModel.breakLevel.ToString() + ",";//突破等级
                    content = content + dataModel.rankLevel.ToString() + ",";//进阶等级
                    content += dataModel.uniqueWeaponLevel.ToString();//武器等级
                    heroesWritten++;
                }
            }
        }
        // Posts the form fields gameid, platform, serverID and content to getUserJourney under the
        // platform's PHP base URL. The request runs as a coroutine, so this method returns before
        // it finishes and never sees the result.
        string strCmd = Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/getUserJourney";//向服务器php发送
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        dic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        dic.Add("serverID", ThirdPlatformConfig.ServerID.ToString());
        dic.Add("content", content);
        CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(strCmd, dic));
        CatDebugger.LogWarning("<color=green>"+content+"</color>");
    }
}
