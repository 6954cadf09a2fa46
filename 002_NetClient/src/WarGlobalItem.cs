/*
 * Drives one guild slot in the cross-server bracket. Awake caches the slot's child widgets and the
 * shared GuildCompetitionModel. InitInfo shows either the guild's server, name and icon or the
 * empty-slot text. It greys the icon when the guild is out, judging from the opposing slot's
 * score, the IsShowEightFlag and IsShowFowerFlag lookups for this slot's index, and the overall
 * winner once the final is decided.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarGlobalItem : MonoBehaviour
{
    /// <summary>
    /// 战斗picture
    /// </summary>
    Image imgFighting;
    /// <summary>
    /// 宗门显示
    /// </summary>
    GameObject goGuildInfo;
    /// <summary>
    /// 空缺显示
    /// </summary>
    Text txtNoGuild;
    /// <summary>
    /// 服务器名称text
    /// </summary>
    Text txtServer;
    /// <summary>
    /// 宗门名称text
    /// </summary>
    Text txtName;
    /// <summary>
    /// 宗门icon
    /// </summary>
    Image imgGuildIcon;
    /// <summary>
    /// 宗门图标特效
    /// </summary>
    GameObject goActivate;

    ImageEffect imgGuildIconImageEffect;

    int selfIndex;
    int enemyIndex;

    GuildCompetitionModel guildCompetitionModel;
    private void Awake()
    {
        imgFighting = UGUITool.GetChildControl<Image>(gameObject, "Img_Fighting");
        goGuildInfo = transform.Find("Go_GuildInfo").gameObject;

        txtNoGuild = UGUITool.GetChildControl<Text>(gameObject, "Txt_NoGuild");
        txtServer = UGUITool.GetChildControl<Text>(goGuildInfo, "Txt_Server");
        txtName = UGUITool.GetChildControl<Text>(goGuildInfo, "Txt_Name");
        imgGuildIcon = UGUITool.GetChildControl<Image>(goGuildInfo, "Img_GuildIcon");
        // The same child is fetched twice, once as its Image and once as the ImageEffect that
        // greys it.
        imgGuildIconImageEffect = UGUITool.GetChildControl<ImageEffect>(goGuildInfo, "Img_GuildIcon");
        goActivate = transform.Find("Go_Line/Go_Activate").gameObject;
        guildCompetitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
    }
    public void SetIndex(int _selfIndex,int _enemyIndex)
    {
        selfIndex = _selfIndex;
        enemyIndex = _enemyIndex;
    }
    public void InitInfo(GuildWarGlobalInfo _selfinfo, GuildWarGlobalInfo _enemyinfo,GuildWarGlobalListBiz _biz)
    {
        // A guildeID of 0 marks an empty slot: the fighting image and guild info are hidden, and
        // the no-guild text is shown.
        imgFighting.gameObject.SetActive(_selfinfo.guildeID != 0);
        goGuildInfo.SetActive(_selfinfo.guildeID != 0);
        txtNoGuild.gameObject.SetActive(_selfinfo.guildeID == 0);
        // The activate line shows only for an occupied slot whose opponent has not reached a score
        // of 2.
        goActivate.SetActive(_selfinfo.guildeID != 0 && _enemyinfo.score < 2);
        if (_selfinfo.guildeID != 0)
        {
            txtServer.text = guildCompetitionModel.GetSeverName(_selfinfo.serverID);
            txtName.text = _selfinfo.guildName;
            RefIcon.SetSprite(imgGuildIcon, GuildBaseData.GetIconById(_selfinfo.iconID));

            // Each lookup returns an info. A guildeID of 0, or one equal to this guild's, keeps
            // the icon lit at that step.
            GuildWarGlobalInfo _IsShowEightFlag = guildCompetitionModel.IsShowEightFlag(_selfinfo.index);
            GuildWarGlobalInfo _IsShowFowerFlag = guildCompetitionModel.IsShowFowerFlag(_selfinfo.index);
            GuildWarGlobalInfo _GlobalInfo = new GuildWarGlobalInfo();
            // _GlobalInfo stays a fresh info unless the biz reports the fight over, in which case
            // it holds the winner's info.
            if (_biz.IsFightOver())
            {
                _GlobalInfo = _biz.GetWinWarGlobalInfo();
            }
            
            // The icon is greyed at the first failed check, in this order: opponent score of 2 or
            // more, then a different guild from IsShowEightFlag, then from IsShowFowerFlag, then
            // the winner. For example, guild 7 facing an opponent with score 1, with
            // IsShowEightFlag returning 7 and IsShowFowerFlag returning 9, is greyed.
            if (_enemyinfo.score >= 2)
            {
                imgGuildIconImageEffect.BeginGray();
            }else if (_IsShowEightFlag.guildeID == 0 || _IsShowEightFlag.guildeID == _selfinfo.guildeID)
            {
                if (_IsShowFowerFlag.guildeID == 0 || _IsShowFowerFlag.guildeID == _selfinfo.guildeID)
                {
                    if (_GlobalInfo.guildeID == 0 || _GlobalInfo.guildeID == _selfinfo.guildeID)
                    {
                        imgGuildIconImageEffect.EndGray();
                    }else
                    {
                        imgGuildIconImageEffect.BeginGray();
                    }
                }else
                {
                    imgGuildIconImageEffect.BeginGray();
                }
            }else
            {
                imgGuildIconImageEffect.BeginGray();
            }
        }
    }
}
