/*
 * Fills one row of a multi-hero battle summary from a HeroBattleRecorder: player name, hero name
 * coloured by rank quality with a break-level suffix, portrait, damage figure, and a slider
 * showing this hero's share of the total damage. Init stores the record and the total, then draws
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiHeroBattleRecorderCtrl : MonoBehaviour
{
    //玩家名
    public Text txtPlayerName;

    //英雄名
    public Text txtHeroName;
    //英雄数据
    public Text txtHeroHurt;
    //英雄头像
    public HeroPortraitCtrl heroPortrait;
    //数值条
    public Slider sldHurtRatio;

    //英雄数据记录
    private HeroBattleRecorder heroRecorder;
    //总伤害
    private int totalHurt;

    //设置数据
    public void Init(HeroBattleRecorder _recorder, int _totalHurt)
    {
        heroRecorder = _recorder;
        totalHurt = _totalHurt;
        DrawRecorder();
    }

    //画数据
    private void DrawRecorder()
    {
        txtPlayerName.text = heroRecorder.playerName;

        RefActor _refActor = RefActor.GetRefData(heroRecorder.heroId); 
        string oriName = GameMessage.GetLang(_refActor.Name);

        txtHeroHurt.text = heroRecorder.heroHurt.ToString();

        RefRankInfo _refRank = RefRankInfo.GetRefData(heroRecorder.heroId, heroRecorder.heroRankLevel);
        // The colour comes from the quality of the hero's rank entry, looked up by hero id and
        // rank level.
        txtHeroName.color = Constant.QualityColor[_refRank.Quality];
        if (heroRecorder.heroBreakLevel > 0)
        {
            txtHeroName.text = StringUtil.StringBuild(oriName, "+", heroRecorder.heroBreakLevel);
        }
        else
        {
            txtHeroName.text = oriName;
        }
        heroPortrait.SetContent(heroRecorder.heroId, heroRecorder.heroRankLevel, heroRecorder.heroLevel,heroRecorder.heroStarLevel);

        // The float cast avoids integer division: 300 of 1200 gives 0.25, not 0.
        sldHurtRatio.value = (float)heroRecorder.heroHurt / totalHurt;
    }
}
