/*
 * Shows a hero portrait and, after a dungeon, animates the experience bar from the hero's stored
 * experience to the experience in a server HeroInfo1. Each time the bar wraps it shows the
 * level-up effect. Init computes the start and end fractions and the gained experience, writes the
 * new level and experience back through BizHero.SetHeroLevelExp, and registers ChangeScb_EXP on
 * GameTimer's update callbacks. The callback removes itself after three seconds, and UnInit and
 * OnDestroy also remove it. InitTeamInfo and InitLoadPve show only the portrait.
 */
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;

public class Img_HeroIconControl : MonoBehaviour
{
    private GameObject imgLevelUp;
    private Slider sldExp;
    private Text txtExp;
	private Text txtName;
    private HeroPortraitCtrl heroPortrait;

    /// <summary>
    /// Bar fraction at the start of the animation.
    /// </summary>
    private float m_curExpProportion;
    /// <summary>
    /// End fraction plus one for each level gained; e.g. 1.4 means one level up, then 40% of the
    /// next.
    /// </summary>
    private float m_newExpProportion;
    /// <summary>
    /// Level before the gain; the portrait shows OldLevel + 1 when the bar wraps.
    /// </summary>
    private int OldLevel;

    /// <summary>
    /// Seconds since the animation was registered; speed is the bar fraction moved per second.
    /// </summary>
    float countTime;
    float speed;
    private void Awake()
    {
        txtExp = UGUITool.GetChildControl<Text>(gameObject, "Txt_EXP");
        imgLevelUp = gameObject.transform.Find("Img_LevelUP").gameObject;
        sldExp = UGUITool.GetChildControl<Slider>(gameObject, "Pgb_EXP");
		txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "Go_HeroProtrait");
    }

    public void InitTeamInfo(int _heroid)
    {
        UnInit();

        heroPortrait.SetContent(_heroid, 0, 0, 0);
        txtExp.gameObject.SetActive(false);
        sldExp.gameObject.SetActive(false);
    }

    /// <summary>
    /// An id of 0 or less from the stored data leaves a blank portrait.
    /// </summary>
    public void InitLoadPve(int _heroid)
    {
        UnInit();
        
        BoHeroInfoStruct bohero = BizHero.GetBoHeroData(_heroid);

        if (bohero.id > 0)
        {
			heroPortrait.SetContent(bohero.id, bohero.rankLevel, bohero.level, bohero.starLevel);

            txtExp.gameObject.SetActive(false);
            sldExp.gameObject.SetActive(false);
        }
        else
        {
            heroPortrait.SetContent(0, 0, 0, 0);
        }
    }

    public void Init(NetClient.HeroInfo1 _heroInfo, bool isShowExp = true)
    {
        UnInit();

        int upExp = 0;
        BoHeroInfoStruct bohero = BizHero.GetBoHeroData(_heroInfo._hero_id);

        RefActor refActor = RefActor.GetRefData(_heroInfo._hero_id);

        if (bohero.id > 0)
        {
            heroPortrait.SetContent(bohero.id, bohero.rankLevel, bohero.level, bohero.starLevel);

            // Same level: the gain is new minus stored. With 1000 needed, stored 200 and new 700,
            // the gain is 500 and the bar runs from 0.2 to 0.7.
            if (bohero.level == _heroInfo._level)
            {
                //升级预警隐藏
                imgLevelUp.SetActive(false);

                //算出多获得的经验
                upExp = (int)(_heroInfo._exp - bohero.exp);

                //算出应增加进度条的数值
                RefExp expTemp = RefExp.GetRefData(_heroInfo._level);
                // A requirement of 0 pins both fractions to full, which also avoids dividing by
                // zero.
                if (expTemp.ActorExp == 0)
                {
                    m_curExpProportion = 1;
                    m_newExpProportion = 1;
                }
                else
                {
                    m_curExpProportion = bohero.exp / (float)expTemp.ActorExp;
                    m_newExpProportion = _heroInfo._exp / (float)expTemp.ActorExp;
                }
            }
            else
            {
                //算出应增加进度条的数值,升级到下一级的剩余经验条
                RefExp expTemp = RefExp.GetRefData(bohero.level);
                if (expTemp.ActorExp == 0)
                {
                    m_curExpProportion = 1;
                }
                else
                {
                    m_curExpProportion = bohero.exp / (float)expTemp.ActorExp;
                }
                RefExp expTemp1 = RefExp.GetRefData(_heroInfo._level);
                if (expTemp1.ActorExp == 0)
                {
                    m_newExpProportion = 1;
                }
                else
                {
                    m_newExpProportion = _heroInfo._exp / (float)expTemp1.ActorExp; ;
                }

				// Adds each passed level's requirement to the gain and 1 to the end fraction.
				// Example: level 5 with 800 of 1000 moves to level 6 with 300 of 2000. The gain is
				// 1000 - 800 + 300 = 500, and the bar runs from 0.8 to 0.15 + 1 = 1.15.
				for (int i = bohero.level; i < _heroInfo._level; i++)
                {
                    RefExp exp1 = RefExp.GetRefData(i);

                    //升级后range
                    upExp = upExp + exp1.ActorExp;

                    m_newExpProportion = m_newExpProportion + 1;
                }
                //升级后增加的经验
                upExp = upExp - bohero.exp + (int)_heroInfo._exp;

                
            }

            OldLevel = bohero.level;

            // The write-back comes after the stored values are read, so a second call with the
            // same info finds no level change and zero gain.
            BizHero.SetHeroLevelExp(_heroInfo._hero_id, _heroInfo._level, (int)_heroInfo._exp);
        }
        
        txtExp.gameObject.SetActive(isShowExp);
        sldExp.gameObject.SetActive(isShowExp);

        // The name shows only in tower dungeons, with "+break level" when break level is above 0.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            txtName.gameObject.SetActive(true);
            if (bohero.breakLevel > 0)
            {
                txtName.text = StringUtil.StringBuild(GameMessage.GetLang(refActor.Name), "+", bohero.breakLevel);
            }
            else
            {
                txtName.text = GameMessage.GetLang(refActor.Name);
            }
        }
        else
        {
            txtName.gameObject.SetActive(false);
        }

        //获得经验
        if (upExp == 0)
        {
            txtExp.text = GameMessage.GetLang("ExpFull");
            sldExp.value = 1;
        }
        else
        {
            txtExp.text = string.Format("{0}+{1}", GameMessage.GetLang("Exp"), upExp);
        }

        if (upExp != 0)
        {
            // Mathf.Clamp returns the difference when positive and 0 otherwise. Because the bar
            // moves for about one second, it covers the whole difference.
            speed = Mathf.Clamp(m_newExpProportion - m_curExpProportion, 0f, m_newExpProportion - m_curExpProportion);
            sldExp.value = m_curExpProportion;
            countTime = 0f;
            GameTimer.Instance.UpdateCallBack.Add(ChangeScb_EXP);
        }
    }

    public void UnInit()
    {
        GameTimer.Instance.UpdateCallBack.Del(ChangeScb_EXP);
        imgLevelUp.SetActive(false);
        heroPortrait.SetContent(0, 0, 0, 0);
    }

    private void OnDestroy()
    {
        GameTimer.Instance.UpdateCallBack.Del(ChangeScb_EXP);
    }

    /// <summary>
    /// Waits two seconds, then advances the bar by Time.deltaTime * speed until three seconds have
    /// passed. When the value reaches 1 and the end fraction is at least 1, it subtracts 1, shows
    /// the next level and replays the effect.
    /// </summary>
    private void ChangeScb_EXP(float _deltaTimie)
    {
        countTime += Time.deltaTime;
        if (countTime > 2f)
        {
            sldExp.value += speed * Time.deltaTime;

            if (sldExp.value >= 1f && m_newExpProportion >= 1f)
            {
                sldExp.value -= 1f;

                heroPortrait.SetLevel(OldLevel + 1);

                imgLevelUp.SetActive(true);

                // Stopping first makes the effect restart on each wrap.
                Singleton<SFXPlay>.Instance.Stop(imgLevelUp.gameObject);

                Singleton<SFXPlay>.Instance.PlayUIEffect(imgLevelUp.gameObject, "E_UI_Upgrade", 1.0f,true,WindowType.Modal);
            }

            if (countTime > 3f)
            {
                GameTimer.Instance.UpdateCallBack.Del(ChangeScb_EXP);
            }
        }
    }
}
