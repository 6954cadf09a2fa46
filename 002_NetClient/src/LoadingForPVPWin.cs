/*
 * Shows the PVP loading screen with each side's name, power, level and up to three heroes, plus a
 * progress bar. OnInitGUI binds three HeroPanel objects per side to Go_Player0 through Go_Player2.
 * AddSubscribe takes the DuelistLoadingBiz and fills everything through InitWindowInfo.
 * OnAfterOpen starts listening for LoadResource messages to move the bar, and OnPreClose destroys
 * the hero portraits the panels created and stops listening.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// PVP加载界面
/// </summary>
public class LoadingForPVPWin : UIBaseWindow
{
    private Text txtMyName;
    private Text txtMyPower;
    private Text txtMyLevel;
    private Text txtOpponentName;
    private Text txtOpponentPower;
    private Text txtOpponentLevel;
    /// <summary>
    /// Three panels per side; any panel beyond a player's hero count is hidden.
    /// </summary>
    private HeroPanel[] mySelfHeroPanelSet;
    private HeroPanel[] opponentHeroPanelSet;
    private LoadingSliderCtrl loadingSliderCtrl;
    private DuelistLoadingBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtMyPower = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_PlayInfo/Go_Power/Txt_Num");
        txtOpponentPower = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_EnemyInfo/Go_Power/Txt_Num");
        txtMyName = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_PlayInfo/Go_Name/Txt_Name");
        txtOpponentName = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_EnemyInfo/Go_Name/Txt_Name");
        txtMyLevel = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_PlayInfo/Go_Name/Txt_Level");
        txtOpponentLevel = gameObject.GetChildControl<Text>("Go_Backgroud/Go_Img/Go_EnemyInfo/Go_Name/Txt_Level");

        mySelfHeroPanelSet = new HeroPanel[3];
        for (int i = 0; i < mySelfHeroPanelSet.Length; i++)
        {
            mySelfHeroPanelSet[i] = new HeroPanel();
            mySelfHeroPanelSet[i].BindController(transform.Find(StringUtil.StringBuild("Go_PlayerInfo/Go_Player", i)).gameObject);
        }

        opponentHeroPanelSet = new HeroPanel[3];
        for (int i = 0; i < opponentHeroPanelSet.Length; i++)
        {
            opponentHeroPanelSet[i] = new HeroPanel();
            opponentHeroPanelSet[i].BindController(transform.Find(StringUtil.StringBuild("Go_EnemyInfo/Go_Player", i)).gameObject);
        }
        loadingSliderCtrl = gameObject.GetChildControl<LoadingSliderCtrl>("Go_ResourceLoad");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The bar is reset on every open, before new progress messages arrive.
        loadingSliderCtrl.ResetProgressState();


    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz is assigned here, so InitWindowInfo and everything it reads depend on this call.
        biz = windowBiz as DuelistLoadingBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }

    protected override void OnPreClose()
    {
        // Each panel destroys the portrait instance it made in DisplayHeroInfo; a panel without
        // one does nothing.
        for (int i = 0; i < mySelfHeroPanelSet.Length; i++)
        {
            mySelfHeroPanelSet[i].Dispose();
        }

        for (int i = 0; i < opponentHeroPanelSet.Length; i++)
        {
            opponentHeroPanelSet[i].Dispose();
        }
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        base.OnPreClose();


    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }


    /// <summary>
    /// _objs[0] must be a boxed int or the cast throws; this window moves only the bar and updates
    /// no number text.
    /// </summary>
    private void OnLoadResource(params object[] _objs)
    {
        int progress = (int)_objs[0];
        loadingSliderCtrl.SetProgress(progress);
    }

    private void InitWindowInfo()
    {
        // GetPower takes true for the local player and false for the opponent.
        txtMyPower.text = biz.GetPower(true).ToString();
        txtOpponentPower.text = biz.GetPower(false).ToString();
        txtMyName.text = biz.mySelf.Name;
        txtOpponentName.text = biz.opponent.Name;

        // The level texts may be absent from the layout, so they are only shown and filled when
        // found.
        if (txtMyLevel != null)
        {
            txtMyLevel.gameObject.SetActive(true);
            txtMyLevel.text = biz.mySelf.Level.ToString();
        }

        if (txtOpponentLevel != null)
        {
            txtOpponentLevel.gameObject.SetActive(true);
            txtOpponentLevel.text = biz.opponent.Level.ToString();
        }

        List<NetPlayerInfo.NetHeroInfo> mySelfHeroInfoList = biz.mySelf.GetAllHeroInfo();
        // Hero i goes into panel i. For example, with two heroes, panels 0 and 1 show them and
        // panel 2 is hidden; heroes past the third are not shown.
        for (int i = 0; i < mySelfHeroPanelSet.Length; i++)
        {
            if (i < mySelfHeroInfoList.Count)
            {
                mySelfHeroPanelSet[i].SetActive(true);
                mySelfHeroPanelSet[i].DisplayHeroInfo(mySelfHeroInfoList[i], true);
            }
            else
            {
                mySelfHeroPanelSet[i].SetActive(false);
            }
        }

        List<NetPlayerInfo.NetHeroInfo> opponentHeroInfoList = biz.opponent.GetAllHeroInfo();
        for (int i = 0; i < opponentHeroPanelSet.Length; i++)
        {
            if (i < opponentHeroInfoList.Count)
            {
                opponentHeroPanelSet[i].SetActive(true);
                opponentHeroPanelSet[i].DisplayHeroInfo(opponentHeroInfoList[i], false);
            }
            else
            {
                opponentHeroPanelSet[i].SetActive(false);
            }
        }

    }

    /// <summary>
    /// Holds the controls of one hero slot and the portrait instance it spawned; BindController
    /// must run before any other method.
    /// </summary>
    private class HeroPanel
    {
        private GameObject parent;
        private Text txtHeroName;
        private Text txtLevel;
        private Transform heroPosition;

        private GameObject loadingCharacter;
        private Image imgBg;
        /// <summary>
        /// Six star objects, named Go_Star_1 to Go_Star_6 in the hierarchy.
        /// </summary>
        private GameObject[] goStars = new GameObject[6];

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            txtHeroName = parent.GetChildControl<Text>("Txt_Name");
            txtLevel = parent.GetChildControl<Text>("Txt_Level");

            for (int i = 0; i < goStars.Length; i++)
            {
                goStars[i] = parent.transform.Find(StringUtil.StringBuild("Go_StarLevel/Go_Star_", i + 1)).gameObject;
            }

            heroPosition = parent.transform.Find("Go_Hero");

            imgBg = parent.GetChildControl<Image>("Img_Bg");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DisplayHeroInfo(NetPlayerInfo.NetHeroInfo _hero, bool _mySelf)
        {
            RefActor refActor = RefActor.GetRefData(_hero.HeroId);
            RefRankInfo refRank = RefRankInfo.GetRefData(_hero.HeroId, _hero.Rank);
            // The name reads as the localized hero name, a plus sign and the breach level,
            // coloured by the quality of the hero's rank.
            txtHeroName.text = StringUtil.StringBuild(GameMessage.GetLang(refActor.Name), "+", _hero.BreachLevel);
            txtHeroName.color = Constant.QualityColor[refRank.Quality];
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _hero.Level);

            for (int i = 0; i < goStars.Length; i++)
            {
                // Shows the first Star stars; for example, Star 4 lights stars 0 to 3 and hides 4
                // and 5.
                goStars[i].SetActive(i < _hero.Star);
            }

            // The portrait prefab is named HeroPortrait_ plus the hero id; when it cannot be
            // loaded, the slot simply has no portrait.
            GameObject heroPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(StringUtil.StringBuild("HeroPortrait_", _hero.HeroId), false, true);

            if (heroPrefab != null)
            {
                loadingCharacter = GameObject.Instantiate(heroPrefab);
                loadingCharacter.transform.SetParentEx(heroPosition, Vector3.zero, Quaternion.identity, Vector3.one);
                loadingCharacter.SetActive(true);
                // Moved to the first child of Go_Hero so UGUI draws it beneath the other children
                // there.
                loadingCharacter.transform.SetAsFirstSibling();
            }

            // The background sprite differs between the local side and the opponent.
            RefIcon.SetSprite(imgBg, _mySelf ? "Bg_LoadingForPvP_01" : "Bg_LoadingForPvP_02");
        }

        public void Dispose()
        {
            if (loadingCharacter != null)
            {
                loadingCharacter.Destroy();
                // Cleared so that a second Dispose does nothing.
                loadingCharacter = null;
            }
        }
    }
}
