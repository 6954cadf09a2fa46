/*
 * Shows a loading screen for a three-player boss fight. It displays a boss portrait prefab, race
 * icons and one panel per player with name, level, heroes and progress. AddSubscribe takes the biz
 * and fills every panel once. Later resource-load progress arrives as WinMsg LoadResource
 * messages, registered in OnAfterOpen and unregistered in OnPreClose, and drives the shared
 * slider. Objects instantiated on open are destroyed in OnPreClose, so each opening starts without
 * leftovers.
 */
using AR;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 加载过长，处理进程
/// </summary>
public class LoadingForBossInvasionWin : UIBaseWindow
{
    private LoadingSliderCtrl loadingSliderCtrl;
    private Transform bossPortraitPosition;
    private GameObject bossCharacter;
    private Image imgHeroReversal;
    private Image imgHero;
    private PlayerPanel[] playerPanelSet;
    private BossInvadeLoadingBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        bossPortraitPosition = this.transform.Find("Go_BackGround/Go_BossBg");
        imgHeroReversal = this.GetChildControl<Image>("Go_BackGround/Img_HeroReversal");
        imgHero = this.GetChildControl<Image>("Go_BackGround/Img_Hero");
        // Three panels bound to the children Go_Player0 to Go_Player2. Index 0 is the local
        // player, then player01 and player02.
        playerPanelSet = new PlayerPanel[3];
        for (int i = 0; i < playerPanelSet.Length; i++)
        {
            playerPanelSet[i] = new PlayerPanel();
            playerPanelSet[i].BindController(this.transform.Find("Go_PlayerInfo/Go_Player" + i).gameObject);
        }
        loadingSliderCtrl = gameObject.GetChildControl<LoadingSliderCtrl>("Go_ResourceLoad");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        loadingSliderCtrl.ResetProgressState();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInvadeLoadingBiz;
        InitWindowInfo();
        UpdateProgress();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Registered after open and unregistered in OnPreClose, so progress messages reach only an
        // open window.
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }

    protected override void OnPreClose()
    {
        // Panel objects and the boss prefab are destroyed before closing because InitWindowInfo
        // instantiates new ones on every open.
        for (int i = 0; i < playerPanelSet.Length; i++)
        {
            playerPanelSet[i].Dispose();
        }
        if (bossCharacter != null)
        {
            UnityEngineExtends.Destroy(bossCharacter);
            bossCharacter = null;
        }
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void OnLoadResource(params object[] _objs)
    {
        // The first message argument is cast straight to an int percentage, for example 45.
        int progress = (int)_objs[0];
        loadingSliderCtrl.SetProgress(progress);
    }

    private void InitWindowInfo()
    {
        // The boss prefab is looked up by model id. When the lookup returns null, no portrait is
        // created and bossCharacter stays null for OnPreClose.
        GameObject bossCharacterPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BossChallengeLoadingBg_" + biz.bossModelId, false, true);
        if (bossCharacterPrefab != null)
        {
            bossCharacter = GameObject.Instantiate(bossCharacterPrefab);
            bossCharacter.transform.SetParentEx(bossPortraitPosition, Vector3.zero, Quaternion.identity, Vector3.one);
            bossCharacter.SetActive(true);
        }
        // Both hero images show the same race sprite chosen by the boss model id.
        RefIcon.SetSprite(imgHeroReversal, "Race_" + biz.bossModelId.ToString());
        RefIcon.SetSprite(imgHero, "Race_" + biz.bossModelId.ToString());
        playerPanelSet[0].DisplayPlayerInfo(biz.mySelf.Name, biz.mySelf.Level);
        playerPanelSet[0].DisplayHeroInfo(biz.mySelf.GetAllHeroInfo());

        playerPanelSet[1].DisplayPlayerInfo(biz.player01.Name, biz.player01.Level);
        playerPanelSet[1].DisplayHeroInfo(biz.player01.GetAllHeroInfo());

        playerPanelSet[2].DisplayPlayerInfo(biz.player02.Name, biz.player02.Level);
        playerPanelSet[2].DisplayHeroInfo(biz.player02.GetAllHeroInfo());
    }

    private void UpdateProgress()
    {
        // Per-player percentages are set once here from the biz values at open time; only the
        // shared slider follows later LoadResource messages.
        playerPanelSet[0].DisplayProgress(biz.mySelf.LoadingProgress);
        playerPanelSet[1].DisplayProgress(biz.player01.LoadingProgress);
        playerPanelSet[2].DisplayProgress(biz.player02.LoadingProgress);
    }

    /// <summary>
    /// Holds the controls of one player slot and the hero object it instantiates. It must be bound
    /// with BindController before any Display call.
    /// </summary>
    private class PlayerPanel
    {
        private GameObject parent;
        private Text txtPlayerName;
        private Text txtPlayerLevel;
        private Text txtProgress;
        private Image imgFirstHeroStar;
        private Text txtFirstHeroLevel;
        private Transform captainPosition;
        private HeroPortraitCtrl heroHead02;
        private HeroPortraitCtrl heroHead03;
        /// <summary>
        /// Holds the portrait instance of the first hero; Dispose destroys it when the window
        /// closes.
        /// </summary>
        private GameObject loadingCharacter;//display first hero personage
        private GameObject loadingCharacterBg;
        public PlayerPanel()
        {
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtPlayerName = parent.GetChildControl<Text>("Go_Info/Txt_Name");
            txtPlayerLevel = parent.GetChildControl<Text>("Go_Info/Txt_Level");
            txtProgress = parent.GetChildControl<Text>("Txt_Progress");
            captainPosition = parent.transform.Find("Go_Hero");
            imgFirstHeroStar = parent.GetChildControl<Image>("Img_StarLevel");
            txtFirstHeroLevel = parent.GetChildControl<Text>("Go_Level/Txt_Num");
            heroHead02 = parent.GetChildControl<HeroPortraitCtrl>("Go_TeammateInfo/Go_Teammate0/HeroHeadPortraitCtrl");
            heroHead03 = parent.GetChildControl<HeroPortraitCtrl>("Go_TeammateInfo/Go_Teammate1/HeroHeadPortraitCtrl");
        }

        public void DisplayPlayerInfo(string _playerName, int _level)
        {
            txtPlayerName.text = _playerName;
            txtPlayerLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _level);
        }

        /// <summary>
        /// The first hero gets an instantiated portrait prefab, a star icon and a level. The second
        /// and third heroes fill the teammate portraits. A missing teammate gets SetContent(0, 0,
        /// 0, 0), and a null or empty list leaves the first-hero controls unchanged.
        /// </summary>
        public void DisplayHeroInfo(List<NetPlayerInfo.NetHeroInfo> _heroes)
        {
            //first hero
            if (_heroes != null && _heroes.Count > 0)
            {
                GameObject playerCharacterPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroPortrait_" + _heroes[0].HeroId, false, true);
                loadingCharacter = GameObject.Instantiate(playerCharacterPrefab);
                loadingCharacter.transform.SetParentEx(captainPosition.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                // Star counts are 1-based while the key set is 0-based; for example, 3 stars uses
                // HeroStarKeySet[2].
                RefIcon.SetSprite(imgFirstHeroStar, Constant.HeroStarKeySet[_heroes[0].Star - 1]);
                txtFirstHeroLevel.text = _heroes[0].Level.ToString();
            }
            //second hero
            if (_heroes != null && _heroes.Count > 1)
            {
                heroHead02.SetContent(_heroes[1].HeroId, _heroes[1].Rank, _heroes[1].Level, _heroes[1].Star);
            }
            else
            {
                heroHead02.SetContent(0, 0, 0, 0);
            }
            //third hero
            if (_heroes != null && _heroes.Count > 2)
            {
                heroHead03.SetContent(_heroes[2].HeroId, _heroes[2].Rank, _heroes[2].Level, _heroes[2].Star);
            }
            else
            {
                heroHead03.SetContent(0, 0, 0, 0);
            }
        }

        public void DisplayProgress(int _progress)
        {
            // Appends a percent sign, so 45 shows as "45%".
            txtProgress.text = StringUtil.StringBuild(_progress, "%");
        }

        /// <summary>
        /// Null checks let Dispose run safely on a panel whose objects were never created. Fields
        /// are cleared afterward so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (loadingCharacterBg != null)
            {
                UnityEngineExtends.Destroy(loadingCharacterBg);
                loadingCharacterBg = null;
            }
            if (loadingCharacter != null)
            {
                UnityEngineExtends.Destroy(loadingCharacter);
                loadingCharacter = null;
            }
        }
    }
}
