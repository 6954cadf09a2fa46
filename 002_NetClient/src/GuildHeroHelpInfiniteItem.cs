using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A recycled row in the guild hero shard help list: who asks, for which hero, how many shards
/// came in of how many needed, and a button to give one (not on the player's own request). The
/// scroll rect swaps its request as rows wrap around.
/// </summary>
public class GuildHeroHelpInfiniteItem : InfiniteItem
{
    private HeroPortraitCtrlSimple headPortrait;
    private Slider sliderShard;
    private Button btnGiving;
    private Text txtOtherPlay;
    private Text txtSelf;
    private Text txtSendTime;
    private Text txtShard;
    /// <summary>
    /// The list the row belongs to (set when the list binds its rows).
    /// </summary>
    protected GuildMutualHelpScrollRect guildMutualHelpScrollRect
    {
        get { return (GuildMutualHelpScrollRect)scrollRect; }
    }
    private MutualHelpHero info;

    protected override void Awake()
    {
        headPortrait = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(this.gameObject, "Go_Group/HeroHeadPortraitCtrlSimple");
        sliderShard = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_Group/Go_Get/Slider_Shard");
        btnGiving = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Group/Btn_Giving");
        txtOtherPlay = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Go_Player/Txt_OtherPlay");
        txtSelf = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Go_Player/Txt_Self");
        txtSendTime = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Go_Player/Txt_SendTime");
        txtShard = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Group/Go_Get/Slider_Shard/Txt_Shard");
        btnGiving.onClick.AddListener(btnGivingOn_Click);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        btnGiving.onClick.RemoveAllListeners();
    }

    private void btnGivingOn_Click()
    {
        guildMutualHelpScrollRect.Winbiz().GuildDonateHeroShard(info.helpID, GuildDonateHeroShardCallBack);
    }

    private void GuildDonateHeroShardCallBack(bool _isOk)
    {
        // The request is the model's own entry, so its count already went up.
        if (_isOk && info != null)
        {
            InitInfo(info);
        }
    }

    public void InitInfo(MutualHelpHero _info)
    {
        info = _info;
        bool isSelf = (_info.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value);
        btnGiving.gameObject.SetActive(!isSelf);
        txtOtherPlay.gameObject.SetActive(!isSelf);
        txtSelf.gameObject.SetActive(isSelf);
        if (!isSelf)
        {
            txtOtherPlay.text = _info.name;
        }
        headPortrait.SetHeroIcon(_info.heroID);
        // Example: 3 shards given of the 10 the hero's table row needs shows 3/10 and 0.3.
        int count = RefGuildHeroesShard.GetRefData(_info.heroID).shardNum;
        txtShard.text = StringUtil.StringBuild(_info.completedonate, "/", count);
        sliderShard.value = count > 0 ? _info.completedonate / (float)count : 0f;
        txtSendTime.text = TimeUtil.GetNormTimeFormat(_info.SetTime);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        ShowOrHide(guildMutualHelpScrollRect.GetNextItem());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        ShowOrHide(guildMutualHelpScrollRect.GetLastItem());
    }

    /// <summary>
    /// Past either end of the list there is no request and the row hides.
    /// </summary>
    private void ShowOrHide(MutualHelpHero _info)
    {
        if (_info != null)
        {
            InitInfo(_info);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
