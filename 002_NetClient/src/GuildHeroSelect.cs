/*
 * Drives one hero slot within a row. The constructor finds the portrait, shard slider and shard
 * text under the given object by child path and hooks the slot's button. SetItem shows the hero's
 * shard progress; a click asks the mutual-help interface for shards of that hero. On success it
 * has the scroll rect's biz refresh both help lists and closes the hero select window.
 */
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;


public class GuildHeroSelect {

    public int heroID;

    public GameObject  goGroup;
    public Button btngoGroup;

    public HeroPortraitCtrl heroPortraitCtrl;

    public Slider  sliderShard;
    public Text  txtShard;

    public GuildHeroSelecScrollRect guildHeroSelecScrollRect;
    public GuildHeroSelect(GameObject _parent,GuildHeroSelecScrollRect _guildHeroSelecScrollRect)
    {
        goGroup = _parent;
        guildHeroSelecScrollRect = _guildHeroSelecScrollRect;
        btngoGroup = goGroup.GetComponent<Button>();
        // These child paths must exist; Find returns null otherwise and the GetComponent call
        // throws.
        heroPortraitCtrl = goGroup.transform.Find("HeroHeadPortraitCtrl").GetComponent<HeroPortraitCtrl>();
        sliderShard = goGroup.transform.Find("Slider_Shard").GetComponent<Slider>();
        txtShard = goGroup.transform.Find("Slider_Shard/Txt_Shard").GetComponent<Text>();
        heroID = 0;
             
   
        btngoGroup.onClick.AddListener(btngoGroupOnClick);  
    }

    




    public void btngoGroupOnClick()
    {
        IGuildMutualHelp guildMutualHelp = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMutualHelp>();
        // heroID is 0 until SetItem has run for this slot.
        guildMutualHelp.GuildRequestHeroShardHelp(heroID, GuildRequestHeroShardHelpCallBack);
        
    }

    void GuildRequestHeroShardHelpCallBack(bool _isOk)
    {
        if (_isOk == true)
        {
            guildHeroSelecScrollRect.Biz().RefreshHeroHelpListFun();
            guildHeroSelecScrollRect.Biz().RefreshRequestHeroShardFun();
            Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpHeroSelectWin", true);
        }
    }


    public void SetItem(HeroModule.BoHero _hero)
    {       
        heroID = _hero.id;

        heroPortraitCtrl.SetContent(_hero.id, _hero.rankLevel.Value, 0, _hero.starLevel.Value);

        RefHeroStar RefStar = RefHeroStar.GetRefData(_hero.id);


        HeroModule.BoHeroInfoStruct boHero = HeroModule.BizHero.GetBoHeroData(_hero.id);
        // The float cast avoids integer division: 3 shards of 10 needed gives 0.3, not 0.
        sliderShard.value = (float)boHero.shardCount / RefStar.needShard;
        txtShard.text = StringUtil.StringBuild(boHero.shardCount, "/", RefStar.needShard);      

    }

    /// <summary>
    /// Only the constructor adds the click handler, so after this the slot sends no requests.
    /// </summary>
    public void ReplyInfo()
    {
        btngoGroup.onClick.RemoveAllListeners();
    }


}
