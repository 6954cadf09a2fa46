/*
 * Draws one hero card in the candidate list for the guild war defence team and toggles that hero's
 * membership in the shared team list. StartUp stores the hero id and the biz, draws the card's
 * selection state, portrait, attribute icon, name and power, and subscribes to the biz's
 * CompetitionHeroesChangeEvent. A click adds or removes the hero in biz.mBattleTeamBiz.HeroList,
 * keeping at most three entries by dropping the oldest, and then calls biz.HeroesChangeEvent.
 * Whenever CompetitionHeroesChangeEvent fires, the card re-reads the shared list to refresh its
 * highlight.
 */
using UnityEngine;
using System;
using static HeroModule;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//守备队伍英雄候选名单
public class Go_GuildWarCandidate : MonoBehaviour , IPointerClickHandler
{
    public Image imgBg;
    public Image imgSelectedSign;
    public Text txtName;
    public Image imgPrimaryAttrType01;
    public Image imgPrimaryAttrType02;
    public Text txtAttribute;
    public HeroPortraitCtrl heroProtrait;
    private int heroId;
    private GuildCompetitionCandidateBiz biz;

    public void StartUp(BoHero _hero , GuildCompetitionCandidateBiz _biz)
    {
        heroId = _hero.id;
        biz = _biz;
        UpdateInfo(_hero ,biz.mBattleTeamBiz.HeroList.Contains(_hero.id));

        // Removing before adding keeps a card that gets StartUp more than once subscribed only a
        // single time.
        biz.CompetitionHeroesChangeEvent -= CompetitionHeroesChange;
        biz.CompetitionHeroesChangeEvent += CompetitionHeroesChange;
    }

    private void UpdateInfo(BoHero _hero , bool _selected)
    {
        SetSelected(_selected);

        var refActor = RefActor.GetRefData(_hero.id);
        var refRank = RefRankInfo.GetRefData(_hero.id, _hero.rankLevel.Value);

        heroProtrait.SetContent(_hero.id, _hero.rankLevel.Value,_hero.level.Value,_hero.starLevel.Value);

        // Only these four attribute types set the icon; any other value leaves the previous sprite
        // in place.
        switch(refActor.PrimaryAttrType)
        {
            case PrimaryAttrType.Str:
             {
                 RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Str");
             }
            break;

            case PrimaryAttrType.Dex:
             {
                 RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Dex");
             }
            break;

            case PrimaryAttrType.Int:
             {
                 RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Int");
             }
            break;

            case PrimaryAttrType.Con:
             {
                 RefIcon.SetSprite(imgPrimaryAttrType01, "Icon_Attribute_Manual");
             }
            break;
        }

        txtName.text = GameMessage.GetLang(refActor.Name);
        // The rank quality is used as an index into the quality color table.
        txtName.color = Constant.QualityColor[refRank.Quality];
        txtAttribute.text = BizHero.GetFightPower(_hero.id).ToString();
        // A positive break level is appended to the name, so break level 2 reads as the name
        // followed by +2.
        if (_hero.breakLevel.Value > 0)
        {
            txtName.text = StringUtil.StringBuild(txtName.text, " +", _hero.breakLevel.Value);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        //统计点击事件
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        OnClick();
    }
    private void OnClick()
    {
        // The click toggles membership: a selected hero is removed, and an unselected one is
        // appended.
        if (biz.mBattleTeamBiz.HeroList.Contains(heroId))
        {
            biz.mBattleTeamBiz.HeroList.Remove(heroId);
        }
        else
        {
            // With three heroes already chosen, the first one is dropped before the new one is
            // added: [a, b, c] plus d becomes [b, c, d].
            if (biz.mBattleTeamBiz.HeroList.Count >= 3)
            {
                biz.mBattleTeamBiz.HeroList.RemoveAt(0);
            }
            biz.mBattleTeamBiz.HeroList.Add(heroId);
        }
        biz.HeroesChangeEvent();
    }

    private void CompetitionHeroesChange()
    {
        SetSelected(biz.mBattleTeamBiz.HeroList.Contains(heroId));
    }

    private void SetSelected(bool _selected)
    {
        RefIcon.SetSprite(imgBg, _selected? "StationCandidateSelectedBG" : "StationCandidateNormalBG");
        imgSelectedSign.gameObject.SetActive(_selected);
    }

}
