/*
 * Shows the loading screen for a five-versus-five guild match: two guild headers, up to five
 * player slots per side, and a progress bar. OnInitGUI looks up every control once and builds the
 * blue and red slot lists. OnPreOpen reads the window's biz object and walks its players through
 * ForEachPiList. It fills each side's header from that side's first player, fills the slots in
 * arrival order, then marks leftover slots as empty. While the window is open, LoadResource
 * messages drive the bar and the number through OnLoadResource; OnPreClose removes that listener
 * and clears the header flags so the next open fills the headers again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadingForGuildWar5v5Win : UIBaseWindow
{
    /// <summary>
    /// Cached controls of one player slot: the slot root, the hero icon container and image, the
    /// placeholder shown when the slot is empty, and the name and power texts with their objects.
    /// </summary>
    private class Pi
    {
        public GameObject go;
        public GameObject goIcon;
        public Image imgIcon;
        public GameObject goTextForNull;
        public GameObject goName;
        public Text txtName;
        public GameObject goPower;
        public Text txtPower;
    }

    private LoadingForGuildWar5v5Biz biz;
    /// <summary>
    /// Set once the blue header has been filled from the first blue player, so later blue players
    /// do not overwrite it; reset in OnPreClose.
    /// </summary>
    private bool blueGuildInfoInit = false;
    private bool redGuildInfoInit = false;
    /// <summary>
    /// Last value received from a LoadResource message, also shown as text in txtProgress.
    /// </summary>
    private int progress;
    private Text txtProgress;
    private LoadingSliderCtrl loadingSliderCtrl;

    private Text txtBlueGuildName;
    private Text txtRedGuildName;
    private Text txtBlueGuildServer;
    private Text txtRedGuildServer;
    private Image imgBlueGuildIcon;
    private Image imgRedGuildIcon;
    /// <summary>
    /// Five slots per side, where index 0 is Go_Player_1; built in OnInitGUI and indexed by arrival
    /// order in OnPreOpen.
    /// </summary>
    private List<Pi> bluePis = new List<Pi>();
    private List<Pi> redPis = new List<Pi>();
    private Image imgLogo;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        loadingSliderCtrl = UGUITool.GetChildControl<LoadingSliderCtrl>(gameObject, "Go_ResourceLoad");
        txtProgress = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Txt_Num");

        txtBlueGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Guild_1/Go_GuildBaseInfo/Txt_Name");
        txtBlueGuildServer = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Guild_1/Go_GuildBaseInfo/Txt_Server");

        txtRedGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Guild_2/Go_GuildBaseInfo/Txt_Name");
        txtRedGuildServer = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Guild_2/Go_GuildBaseInfo/Txt_Server");

        imgBlueGuildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildInfo/Go_Guild_1/Img_GuildIcon");
        imgRedGuildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildInfo/Go_Guild_2/Img_GuildIcon");

        // Slots are numbered 1 to 5 in the hierarchy; each slot is hidden here and only made
        // visible when the window opens.
        for (int i = 1; i <= 5; i++)
        {
            Pi pi = new Pi();
            pi.go = transform.Find("Go_PlayerInfo/Go_Player_" + i).gameObject;
            pi.goIcon = transform.Find("Go_PlayerInfo/Go_Player_" + i + "/Go_Hero_Icon/Img_IconMask").gameObject;
            pi.imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerInfo/Go_Player_" + i + "/Go_Hero_Icon/Img_IconMask/Img_Icon");
            pi.goTextForNull = transform.Find("Go_PlayerInfo/Go_Player_" + i + "/Txt_Null").gameObject;
            pi.goName = transform.Find("Go_PlayerInfo/Go_Player_" + i + "/Txt_Name").gameObject;
            pi.txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Go_Player_" + i + "/Txt_Name");
            pi.goPower = transform.Find("Go_PlayerInfo/Go_Player_" + i + "/Txt_Power").gameObject;
            pi.txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Go_Player_" + i + "/Txt_Power");

            pi.go.SetActive(false);

            bluePis.Add(pi);
        }

        // Same slot layout under Go_EnemyInfo, for the red side.
        for (int i = 1; i <= 5; i++)
        {
            Pi pi = new Pi();
            pi.go = transform.Find("Go_EnemyInfo/Go_Player_" + i).gameObject;
            pi.goIcon = transform.Find("Go_EnemyInfo/Go_Player_" + i + "/Go_Hero_Icon/Img_IconMask").gameObject;
            pi.imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_EnemyInfo/Go_Player_" + i + "/Go_Hero_Icon/Img_IconMask/Img_Icon");
            pi.goTextForNull = transform.Find("Go_EnemyInfo/Go_Player_" + i + "/Txt_Null").gameObject;
            pi.goName = transform.Find("Go_EnemyInfo/Go_Player_" + i + "/Txt_Name").gameObject;
            pi.txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_EnemyInfo/Go_Player_" + i + "/Txt_Name");
            pi.goPower = transform.Find("Go_EnemyInfo/Go_Player_" + i + "/Txt_Power").gameObject;
            pi.txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_EnemyInfo/Go_Player_" + i + "/Txt_Power");

            pi.go.SetActive(false);

            redPis.Add(pi);
        }

        imgLogo = UGUITool.GetChildControl<Image>(gameObject, "Img_Logo");
        // The logo is optional; when present, its sprite is built from the texture at Resources
        // path ReplacementResources/LOGO, covering the whole texture with a bottom-left pivot.
        if (imgLogo != null)
        {
            imgLogo.gameObject.SetActive(true);
            Texture2D logoTexture2D = Resources.Load("ReplacementResources/LOGO", typeof(Texture2D)) as Texture2D;
            Sprite logoSprite = Sprite.Create(logoTexture2D, new Rect(0, 0, logoTexture2D.width, logoTexture2D.height), new Vector2(0.0f, 0.0f));
            imgLogo.sprite = logoSprite;
        }
    }

    /// <summary>
    /// Handler for LoadResource messages; the first argument must be a boxed int, since unboxing
    /// any other type throws.
    /// </summary>
    private void OnLoadResource(params object[] _objs)
    {
        progress = (int)_objs[0];
        loadingSliderCtrl.SetProgress(progress);
        txtProgress.text = progress.ToString();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Progress restarts at zero on each open; the listener is registered here and removed in
        // OnPreClose.
        biz = windowBiz as LoadingForGuildWar5v5Biz;
        progress = 0;
        txtProgress.text = progress.ToString();
        loadingSliderCtrl.ResetProgressState();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
        // Every slot is restored to its filled look first, because a previous open may have left
        // some slots showing the empty placeholder.
        for (int i = 0; i < bluePis.Count; i++)
        {
            bluePis[i].go.SetActive(true);
            bluePis[i].goIcon.SetActive(true);
            bluePis[i].goTextForNull.SetActive(false);
            bluePis[i].goName.SetActive(true);
            bluePis[i].goPower.SetActive(true);
        }
        for (int i = 0; i < redPis.Count; i++)
        {
            redPis[i].go.SetActive(true);
            redPis[i].goIcon.SetActive(true);
            redPis[i].goTextForNull.SetActive(false);
            redPis[i].goName.SetActive(true);
            redPis[i].goPower.SetActive(true);
        }
        // Next free slot per side; after the walk, each equals the number of players placed on
        // that side.
        int blueIdx = 0;
        int redIdx = 0;
        GuildCompetitionModel guildCompetitionModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildCompetitionModel>();
        // The callback gets a side flag (true for blue) and the player's data; players go into
        // slots in the order the biz yields them.
        biz.ForEachPiList((_blueGroup, nPi) =>
        {
            if (_blueGroup)
            {
                if (!blueGuildInfoInit)
                {
                    blueGuildInfoInit = true;

                    txtBlueGuildName.text = nPi.GuildName;
                    // The server name is only shown when the two guilds come from different
                    // servers; SgId is cast to int and passed to GetSeverName.
                    if (biz.SameServer)
                        txtBlueGuildServer.gameObject.SetActive(false);
                    else
                    {
                        txtBlueGuildServer.gameObject.SetActive(true);
                        txtBlueGuildServer.text = guildCompetitionModel.GetSeverName((int)nPi.SgId);
                    }
                    // The guild icon sprite name is GuildIcon_ followed by the guild's icon value.
                    RefIcon.SetSprite(imgBlueGuildIcon, "GuildIcon_" + nPi.GuildIcon);
                }

                Pi pi = bluePis[blueIdx];
                pi.go.SetActive(true);
                pi.txtName.text = nPi.Name;
                pi.txtPower.text = nPi.GetPower().ToString();
                // The avatar is the head icon of the player's hero, looked up in RefActor.
                RefIcon.SetSprite(pi.imgIcon, RefActor.GetRefData(nPi.GetHeroId()).HeadIcon);

                blueIdx++;
            }
            else
            {
                if (!redGuildInfoInit)
                {
                    redGuildInfoInit = true;

                    txtRedGuildName.text = nPi.GuildName;
                    if (biz.SameServer)
                        txtRedGuildServer.gameObject.SetActive(false);
                    else
                    {
                        txtRedGuildServer.gameObject.SetActive(true);
                        txtRedGuildServer.text = guildCompetitionModel.GetSeverName((int)nPi.SgId);
                    }
                    RefIcon.SetSprite(imgRedGuildIcon, "GuildIcon_" + nPi.GuildIcon);
                }

                Pi pi = redPis[redIdx];
                pi.go.SetActive(true);
                pi.txtName.text = nPi.Name;
                pi.txtPower.text = nPi.GetPower().ToString();
                RefIcon.SetSprite(pi.imgIcon, RefActor.GetRefData(nPi.GetHeroId()).HeadIcon);

                redIdx++;
            }
        });
        // Slots that no player filled show the placeholder instead of the icon, name and power.
        // For example, with 3 blue players, slots 3 and 4 (Go_Player_4 and Go_Player_5) become
        // empty. The slot root itself stays active.
        for (int i = blueIdx; i < 5; i++)
        {
            Pi pi = bluePis[i];
            pi.goTextForNull.SetActive(true);
            pi.goIcon.SetActive(false);
            pi.goName.SetActive(false);
            pi.goPower.SetActive(false);
        }
        for (int i = redIdx; i < 5; i++)
        {
            Pi pi = redPis[i];
            pi.goTextForNull.SetActive(true);
            pi.goIcon.SetActive(false);
            pi.goName.SetActive(false);
            pi.goPower.SetActive(false);
        }
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        // Clearing both flags lets the next OnPreOpen fill both headers again.
        this.blueGuildInfoInit = false;
        this.redGuildInfoInit = false;
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
}
