/*
 * Fills one boss entry in a selection list from the shared select biz and keeps its highlight in
 * sync with the biz's selected boss. DisplayBossChallenge must run first: it loads the challenge
 * data that the click and change handlers read, wires the button to SelectBoss and subscribes
 * OnSelectedBoss to selectedBossChangeEvent. Dispose undoes both hookups.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BossChallengeInfoBehavior : MonoBehaviour
{

    [SerializeField]
    Image m_Icon;       //头像
    [SerializeField]
    Text m_BossName;    //名称
    [SerializeField]
    Text m_Level;       //推荐等级
    [SerializeField]
    Text m_Description;     //Boss开启描述
    [SerializeField]
    Image m_PowerSign;      //推荐战力符号
    [SerializeField]
    Text m_Power;           //推荐战力
    [SerializeField]
    Button m_Button;        //背景按钮
    [SerializeField]
    Image m_BackGround;       //背景
    [SerializeField]
    Image m_SelectedSign;     //选择标识

    /// <summary>
    /// Set by DisplayBossChallenge and then read by SelectBoss and OnSelectedBoss.
    /// </summary>
    BossChallenge bossChallenge;
    BossChallengeSelectBiz biz;

    public Image icon
    {
        get
        {
            return m_Icon;
        }
    }
    public Text txtName
    {
        get
        {
            return m_BossName;
        }
    }
    public Text txtLevel
    {
        get
        {
            return m_Level;
        }
    }
    public Text txtDescription
    {
        get
        {
            return m_Description;
        }
    }
    public Image powerSign
    {
        get
        {
            return m_PowerSign;
        }
    }
    public Text txtPower
    {
        get
        {
            return m_Power;
        }
    }
    public Button button
    {
        get
        {
            return m_Button;
        }
    }
    public Image backGround
    {
        get
        {
            return m_BackGround;
        }
    }
    public  Image selectedSign
    {
        get
        {
            return m_SelectedSign;
        }
    }

    /// <summary>
    ///  刷新显示界面
    /// </summary>
    /// <param name="_bossId"></param>
    /// <param name="_biz"></param>
    public void DisplayBossChallenge(int _bossId, BossChallengeSelectBiz _biz)
    {
        biz = _biz; 
        // Any exception is only logged, which can leave the entry half updated and its handlers
        // unwired.
        try
        {
            biz.TryGetBossChallenge(_bossId, out bossChallenge);

            bool isActive = bossChallenge.active;
            // Reference data is looked up by both the boss id and its current level.
            RefbossRaid refData = RefbossRaid.GetRefData(bossChallenge.id, bossChallenge.level);
            RefActor refActor = RefActor.GetRefData(refData.actorId);

            //设置背景
            RefIcon.SetSprite(backGround, isActive ? "HeroListActiveBG" : "HeroListUnActiveBG");
            //头像
            RefIcon.SetSprite(icon, refActor.HeadIcon);
            //名称
            txtName.text =  GameMessage.GetLang(refActor.Name);
            txtName.color = isActive ? Constant.CatColorBlue : Constant.CatColorWhite;
            //等级
            txtLevel.color = isActive?Constant.CatColorBlue:Constant.CatColorWhite;
            // Active bosses show their level and recommended power, while inactive ones show the
            // unlock description instead.
            txtLevel.gameObject.SetActive(isActive);
            if (isActive)
            {
                txtLevel.text = GameMessage.GetLang("LvKey") + bossChallenge.level;
            }
            //推荐战力
            txtPower.gameObject.SetActive(isActive);
            powerSign.gameObject.SetActive(isActive);
            if (isActive)
            {
                int myPower = Singleton<CharacterMgr>.Instance.CombatPower.Value;
                int refPower = refData.recommendedPower; ;
                txtPower.text = refPower.ToString();
                // Example: a player power of 900 against a recommended 1000 shows red, and 1000 or
                // more shows the power colour.
                txtPower.color = myPower < refPower ? Constant.CatColorRed : Constant.CatColorPower;
            }
            //描述
            txtDescription.gameObject.SetActive(!isActive);
            if (!isActive)
            {
                string str;
                // The description names the challenge that is given as the boss's unlock
                // condition.
                RefChallenge dataRef = RefChallenge.GetRefdata(refData.condition);
                str = GameMessage.GetLang(dataRef.name);
                txtDescription.text = GameMessage.GetLang("BossInvadeBossState_4", str);
            }
            //选中状态
            bool isSelect = bossChallenge.id == biz.selectedBoss;
            selectedSign.gameObject.SetActive(isSelect);
            //选中按钮事件
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(SelectBoss);
            //selectedBossChangeEvent
            biz.selectedBossChangeEvent -= OnSelectedBoss;
            biz.selectedBossChangeEvent += OnSelectedBoss;
        }
        catch (Exception e)
        {
            CatDebugger.Log(e);
        }
    }

    public void Dispose()
    {
        if (biz != null)
        {
            biz.selectedBossChangeEvent -= OnSelectedBoss;
            biz = null;
        }

        if (button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 选择BossChanellge
    /// </summary>
    private void SelectBoss()
    {
        // The assignment happens only when the selection actually changes; the highlight is
        // updated in OnSelectedBoss, not here.
        bool isSelect = bossChallenge.id == biz.selectedBoss;
        if (!isSelect)
        {
            biz.selectedBoss = bossChallenge.id;
        }
    }

    /// <summary>
    /// 接受到选择变更通知
    /// </summary>
    private void OnSelectedBoss()
    {
        //选中状态
        bool isSelect = bossChallenge.id == biz.selectedBoss;
        // Every subscribed entry runs this handler, and each compares its own id, so only the
        // matching entry shows the sign.
        selectedSign.gameObject.SetActive(isSelect);
    }
}
