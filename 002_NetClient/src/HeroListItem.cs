/*
 * Fills one entry of a hero list from the hero's stored data and reference tables, and opens the
 * next step when tapped. Initialize loads the data, and RefreshHeroInfo draws the background,
 * attribute, quality frame, name and portrait. It then shows fight power for activated heroes or a
 * shard progress bar for the rest, and sets the red point. A tap makes the hero current and either
 * opens the hero info window or, for an inactive hero with enough shards, asks for confirmation
 * before activating it.
 */
using UnityEngine.UI;
using System;
using static HeroModule;
using UnityEngine.Events;
using UnityEngine;

public class HeroListItem : MonoBehaviour
{
	public Image imgBg;
	public HeroPortraitCtrl heroPortraitCtrl;
	public Image imgPowerOrShardIcon;
	public Text txtTip;
	public Slider shardController;
	public Image imgType;
    public Text txtHeroName;
    public Image imageRedPoint;
    public Image imgNameBg;
    public Image imgPowerBg;
    public Image imgQuality;
    public Image imgIcon;
    public Button button;
    /// <summary>
    /// Indexed by the star table's quality; entry 0 is empty, so qualities 1 to 4 map to the four
    /// frames and icons.
    /// </summary>
    private string[] quality = new string[] { string.Empty, "Icon_HeroFrameB", "Icon_HeroFrameA", "Icon_HeroFrameS", "Icon_HeroFrameSS" };
    private string[] icon = new string[] { string.Empty, "Item_121", "Item_122", "Item_123", "Item_124" } ;

    private BoHeroInfoStruct heroData;

	public void Initialize(int _actorId)
	{
        // heroData is kept for the click and red-point handlers, which read its id and activation
        // state.
        heroData = BizHero.GetBoHeroData(_actorId);
        RefreshHeroInfo(heroData);
	}

    private static Action RefrenshList;
    private static Action JumpHero;
	private void RefreshHeroInfo(BoHeroInfoStruct _heroData)
	{
        if (button != null)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnButtonClicked);
        }

        //设置背景与技能图标
        bool isActived = _heroData.actived;
        RefIcon.SetSprite(imgBg, isActived ? "HeroListActiveBG" : "HeroListUnActiveBG");
        RefIcon.SetSprite(imgPowerOrShardIcon, isActived ? "HeroListPowerIcon" : "HeroListShard");
        // Activated heroes show the power icon at 0.7 scale; the shard icon keeps full size.
        imgPowerOrShardIcon.transform.localScale = isActived ? Vector3.one * 0.7f : Vector3.one;

        //图标与文字
        RefRankInfo refrank = RefRankInfo.GetRefData(_heroData.id, _heroData.rankLevel);
        RefActor refActor = RefActor.GetRefData(_heroData.id);
        // The primary attribute value is reduced by one to index the key set, so value 1 picks the
        // first entry.
        RefIcon.SetSprite(imgType, Constant.HeroPrimaryAttributeKeySet[(int)refActor.PrimaryAttrType - 1]);
        RefHeroStar refHeroStar = RefHeroStar.GetRefData(_heroData.id);
        int quality = refHeroStar.quality;
        RefIcon.SetSprite(imgQuality, this.quality[quality]);
        if (isActived)
        {
            RefIcon.SetSprite(imgIcon, "HeroListPowerIcon");
        }
        else
        {
            RefIcon.SetSprite(imgIcon, icon[quality]);
        }
        
        imgNameBg.color = isActived ? new Color(0.0745098f, 0.2235294f, 0.2980392f, 0.7529412f) : new Color(0.4588235f, 0.454902f, 0.4666667f, 0.7529412f); ;
        txtHeroName.color = Constant.QualityColor[refrank.Quality];
         // A break level above 0 is appended to the name, so break level 2 shows as the name
         // followed by "+2".
         if (_heroData.breakLevel > 0)
        {
            txtHeroName.text = GameMessage.GetLang(refActor.Name)+"+"+ _heroData.breakLevel;
        }
        else
        {
            txtHeroName.text = GameMessage.GetLang(refActor.Name);
        }
       
        //等级、攻速、阵位、羁绊
        heroPortraitCtrl.SetContent(_heroData.id, _heroData.rankLevel, isActived ? _heroData.level : 0, isActived ? _heroData.starLevel : 0);

        //显示碎片与否
        shardController.gameObject.SetActive(!isActived);
        imgPowerBg.gameObject.SetActive(isActived);

        if (isActived)//显示英雄战力界面
        {
            imgPowerBg.color = isActived ? new Color(0.0745098f, 0.2235294f, 0.2980392f, 0.7529412f) : new Color(0.4588235f, 0.454902f, 0.4666667f, 0.7529412f);
            txtTip.text = _heroData.fightPower.ToString();
            txtTip.alignment = TextAnchor.MiddleLeft;
            txtTip.color = UnityEngine.Color.yellow;
            txtTip.fontStyle = FontStyle.Bold;
            txtTip.fontSize = 42;
            
        }
        else
        {
            // Inactive heroes show shard progress instead of power; this call also resets the tip
            // text's style away from the power layout.
            OnHeroShardCountChanged(heroData.shardCount);
        }
        RefreshRedPoint();
	}

    private void OnButtonClicked()
    {
        BizHero.SetCurrentHero(heroData.id);
        // Activation is read again from BizHero, not from the cached heroData.
        if (BizHero.IsHeroActived(heroData.id))
        {
            UIWindowController.Instance.CloseWindow("HeroListWin");
            UIWindowController.Instance.OpenWindow("HeroInfoWin", new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.None));
        }
        else
        {
            RefHeroStar heroStarInfo = RefHeroStar.GetRefData(heroData.id);
            int shardItemId = RefCardShard.GetItemIdFromHeroId(heroData.id);
            int itemNumber = ItemManager.Instance.GetItemNum(shardItemId);
            // With enough shards a confirmation box appears, and the callback passed after the
            // empty action runs BizHero.HeroActive. With too few shards the info window opens, as
            // it does for an activated hero.
            if (itemNumber >= heroStarInfo.needShard)
            {
                Action callback = () =>
                {
                    BizHero.HeroActive();
                };
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("SummonTips"), GameMessage.GetLang("Cancel"),GameMessage.GetLang("Confirm"), 
                                             ()=>{ },callback, GameMessage.GetLang("SummonTitle"));
            }
            else
            {
                UIWindowController.Instance.CloseWindow("HeroListWin");
                UIWindowController.Instance.OpenWindow("HeroInfoWin", new HeroInfoWinBiz(HeroInfoWinBiz.FunctionType.None));
            }
        }
    }

    private void OnHeroShardCountChanged(int _count)
    {
        if (heroData.actived)
            return;

        RefHeroStar heroStarInfo = RefHeroStar.GetRefData(heroData.id);
        // The float cast avoids integer division, so 15 shards out of 30 needed fill the bar to
        // 0.5. Once the count reaches the need, the tip shows the DrawLottery text instead of a
        // count.
        shardController.value = (float)_count / heroStarInfo.needShard;
        txtTip.alignment = TextAnchor.MiddleCenter;
        txtTip.color = Constant.CatColorWhite;
        txtTip.fontSize = 30;
        txtTip.fontStyle = FontStyle.Normal;
        if (_count >= heroStarInfo.needShard)//碎片显示修改
        {
            txtTip.text = GameMessage.GetLang("DrawLottery");
        }
        else
        {
            txtTip.text = _count + "/" + heroStarInfo.needShard;
        }
    }

    /// <summary>
    /// 刷新英雄设置界面红点
    /// </summary>
    private void RefreshRedPoint()
    {
        // Inactive heroes never show the red point.
        if (!heroData.actived)
        {
            imageRedPoint.gameObject.SetActive(false);
            return;
        }
        // The red point follows the hero's HeroRedPointState in the current MainStage; a hero with
        // no entry shows none.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage.HeroRedPoint.GetHeroRedPoint(heroData.id) != null && mainStage.HeroRedPoint.GetHeroRedPoint(heroData.id).HeroRedPointState.Value
            )
        {
            imageRedPoint.gameObject.SetActive(true);
        }
        else
        {
            imageRedPoint.gameObject.SetActive(false);
        }
    }
}
