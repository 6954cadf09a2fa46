/*
 * Drives the novice hero-selection screen, where the player picks one of three heroes (ids 111,
 * 120, 125). A hero can be picked by tapping its icon, pressing the left or right arrow, swiping
 * across the blank background, or through a NoviceStageSelectHero message. Every path that changes
 * the id ends in SetHero, which highlights the chosen slot, sets the arrows and fills the
 * attribute panel from RefheroIntro data. The chosen id is kept in curHeroId and also pushed into
 * the current NoviceStage. OnInitGUI resolves the controls first, OnPreOpen resets the visuals,
 * OnAfterOpen wires the listeners and OnPreClose removes them. Confirm passes the id to the stage
 * and the Lua NoviceGuide script, advances the stage and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 新手创角界面
public class NoviceCreateRoleWin : UIBaseWindow
{
    private Button Btn_Confirm;

    private Button Btn_Hero_1;

    private Button Btn_Hero_2;

    private Button Btn_Hero_3;

    private Image Img_BG_1;

    private Image Img_BG_2;

    private Image Img_BG_3;

    private GameObject Go_HeroInfo;

    private GameObject Go_NewbieGuide;

    private GameObject Go_NoviceCreateRoleInfo;

    private Animator RoleInfoAnimator;

    private GameObject Go_HeroAttribute;

    private Text Txt_Name;

    private Image Img_Type;

    private Text Txt_Info0;

    private Text Txt_Info1;

    private GameObject Go_StarLevel1;

    private GameObject Go_StarLevel2;

    private GameObject Go_StarLevel3;

    private Text Txt_Introduce;

    private GameObject Go_Arrow;

    private Button Btn_ArrowL;

    private Button Btn_ArrowR;

    private GameObject Go_DragBg;

    /// <summary>
    /// Drag receiver placed on the blank background graphic; its begin and end drag lists feed
    /// OnBeginDrag and OnEndDrag.
    /// </summary>
    private CPDHandler cpdHandler;

    /// <summary>
    /// Selected hero id. It starts at 0, meaning nothing is chosen yet, and Btn_Confirm_OnClick
    /// refuses that value. OnPreOpen does not reset it, so a reopened window keeps the earlier id.
    /// </summary>
    private int curHeroId;

    /// <summary>
    /// Pointer position at the start of a drag, compared with the end position in OnEndDrag.
    /// </summary>
    private Vector2 BeginDragPostion;

    /// <summary>
    /// Minimum horizontal swipe distance, in screen pixels, before a drag counts as a change of
    /// hero.
    /// </summary>
    private float dragTolerance = 50f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_Confirm = UGUITool.GetChildControl<Button>(base.gameObject, "Go_NoviceCreateRoleInfo/Btn_Confirm");
        Btn_Hero_1 = UGUITool.GetChildControl<Button>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_01/Img_Icon");
        Btn_Hero_2 = UGUITool.GetChildControl<Button>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_02/Img_Icon");
        Btn_Hero_3 = UGUITool.GetChildControl<Button>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_03/Img_Icon");
        Img_BG_1 = UGUITool.GetChildControl<Image>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_01/Img_BG");
        Img_BG_2 = UGUITool.GetChildControl<Image>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_02/Img_BG");
        Img_BG_3 = UGUITool.GetChildControl<Image>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_03/Img_BG");
        // FindChild returns null for a path that does not exist, so the .gameObject access throws
        // if the prefab hierarchy is renamed.
        Go_HeroInfo = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroInfo").gameObject;
        Go_NewbieGuide = base.transform.FindChild("Go_NoviceCreateRole/Go_NewbieGuide").gameObject;
        Go_NoviceCreateRoleInfo = base.transform.FindChild("Go_NoviceCreateRoleInfo").gameObject;
        RoleInfoAnimator = Go_NoviceCreateRoleInfo.GetComponent<Animator>();
        Go_HeroAttribute = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute").gameObject;
        Txt_Name = UGUITool.GetChildControl<Text>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Name/Txt_Name");
        Img_Type = UGUITool.GetChildControl<Image>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Img_Type");
        Txt_Info0 = UGUITool.GetChildControl<Text>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Go_TypeInfo/Txt_Info0");
        Txt_Info1 = UGUITool.GetChildControl<Text>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Go_TypeInfo/Txt_Info1");
        Go_StarLevel1 = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_0/Go_StarLevel").gameObject;
        Go_StarLevel2 = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_1/Go_StarLevel").gameObject;
        Go_StarLevel3 = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_2/Go_StarLevel").gameObject;
        Txt_Introduce = UGUITool.GetChildControl<Text>(base.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Introduce/Go_Introduce/Txt_Introduce");
        Go_Arrow = base.transform.FindChild("Go_NoviceCreateRoleInfo/Go_Arrow").gameObject;
        Btn_ArrowL = UGUITool.GetChildControl<Button>(Go_Arrow, "Btn_ArrowL");
        Btn_ArrowR = UGUITool.GetChildControl<Button>(Go_Arrow, "Btn_ArrowR");
        Go_DragBg = base.transform.FindChild("Go_NoviceCreateRoleInfo/BlankGraphic").gameObject;
        // Attaches the drag receiver to the background, so swipes anywhere on it reach this window
        // once OnAfterOpen registers the handlers.
        cpdHandler = UGUITool.AddMissingComponent<CPDHandler>(Go_DragBg);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // All three backgrounds start unhighlighted; SetHero later swaps one of them to the
        // highlighted sprite.
        RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
        RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
        RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
        Go_NewbieGuide.SetActive(true);
        // The attribute panel and the confirm button stay hidden until SetHeroInfo finds data for
        // a chosen hero.
        Go_HeroAttribute.SetActive(false);
        Btn_Confirm.gameObject.SetActive(false);
        Go_NoviceCreateRoleInfo.SetActive(true);
        // The animator stays off until an OnShowOrHideWin message with a non-zero value turns it
        // on.
        RoleInfoAnimator.enabled = false;
        Go_Arrow.SetActive(false);
        Go_HeroInfo.transform.localPosition = new Vector3(0f, -440f, 0f);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared in OnPreClose, so each open cycle has
        // exactly one set.
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Hero_1.onClick.AddListener(Btn_Hero_1_OnClick);
        Btn_Hero_2.onClick.AddListener(Btn_Hero_2_OnClick);
        Btn_Hero_3.onClick.AddListener(Btn_Hero_3_OnClick);
        Btn_ArrowL.onClick.AddListener(Btn_ArrowL_OnClick);
        Btn_ArrowR.onClick.AddListener(Btn_ArrowR_OnClick);
        cpdHandler.PointBeginDragHandler.Add(OnBeginDrag, false);
        cpdHandler.PointEndDragHandler.Add(OnEndDrag, false);
        // Selection changes and visibility toggles driven by the stage arrive as messages whose
        // first argument is an int.
        MsgSender.RegisterMsg(SendType.NoviceStageSelectHero, OnSelectHero);
        MsgSender.RegisterMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, OnShowOrHideWin);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // RemoveAllListeners clears every listener on these buttons, including any that were added
        // outside this class.
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Hero_1.onClick.RemoveAllListeners();
        Btn_Hero_2.onClick.RemoveAllListeners();
        Btn_Hero_3.onClick.RemoveAllListeners();
        Btn_ArrowL.onClick.RemoveAllListeners();
        Btn_ArrowR.onClick.RemoveAllListeners();
        cpdHandler.PointBeginDragHandler.Del(OnBeginDrag);
        cpdHandler.PointEndDragHandler.Del(OnEndDrag);
        MsgSender.UnregisterMsg(SendType.NoviceStageSelectHero, OnSelectHero);
        MsgSender.UnregisterMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, OnShowOrHideWin);
    }

    private void OnSelectHero(params object[] _objs)
    {
        // Empty payloads are ignored, and the first argument must be a boxed int or the cast
        // throws. Sending the current id again does nothing, so SetHero runs only when the id
        // changes.
        if (_objs != null && _objs.Length > 0) {
            if (curHeroId == (int)_objs[0]) {
                return;
            }
            curHeroId = (int)_objs[0];
            SetHero();
        }
    }

    private void OnShowOrHideWin(params object[] _objs)
    {
        if (_objs != null && _objs.Length > 0) {
            // A value of 0 hides the role info panel and stops its animator; any other value shows
            // the panel and starts the animator.
            int choose = (int)_objs[0];
            if (choose == 0) {
                Go_NoviceCreateRoleInfo.SetActive(false);
                RoleInfoAnimator.enabled = false;
            } else {
                Go_NoviceCreateRoleInfo.SetActive(true);
                RoleInfoAnimator.enabled = true;
            }
        }
    }

    private void SetHero()
    {
        // Pushes the id to the active NoviceStage first. Outside a NoviceStage the cast yields
        // null and only the UI is updated.
        NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (currentDungeonStage != null) {
            currentDungeonStage.SetSelectHeroId(curHeroId);
        }
        // Highlights the chosen slot and hides the arrow that would step past an end of the order
        // 120, 111, 125. For example, id 120 shows only the right arrow. An unknown id changes
        // neither the backgrounds nor the arrows.
        if (curHeroId == 111) {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_02");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
            Btn_ArrowL.gameObject.SetActive(true);
            Btn_ArrowR.gameObject.SetActive(true);
        } else if (curHeroId == 120) {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_02");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
            Btn_ArrowL.gameObject.SetActive(false);
            Btn_ArrowR.gameObject.SetActive(true);
        } else if (curHeroId == 125) {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_02");
            Btn_ArrowL.gameObject.SetActive(true);
            Btn_ArrowR.gameObject.SetActive(false);
        }
        // Any selection ends the guide hint and shows the arrow container; SetHeroInfo then fills
        // the panel.
        Go_Arrow.SetActive(true);
        Go_NewbieGuide.SetActive(false);
        SetHeroInfo(curHeroId);
    }

    private void Btn_Confirm_OnClick()
    {
        // Id 0 means nothing is selected yet, so a localized tip is shown and the window stays
        // open.
        if (curHeroId == 0) {
            GameMessage.TipsMessage(GameMessage.GetLang("$NoviceTip1"), 200f, 1f);
            return;
        }
        NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (currentDungeonStage != null) {
            // Order matters here: the camera closes and the Lua guide receives the id before
            // LuaDoNext advances the stage.
            currentDungeonStage.CloseSelectionCamera();
            LuaFramework.Util.CallMethod("NoviceGuide", "SetSelectHeroId", curHeroId);
            // On any novice stage other than the first, NoviceGuide.Skip is called with the
            // argument 33 before the stage advances.
            if (!currentDungeonStage.isFirstNoviceStage) {
                LuaFramework.Util.CallMethod("NoviceGuide", "Skip", 33);
            }
            currentDungeonStage.LuaDoNext();
        }
        // The window closes even when there is no NoviceStage; in that case the id is not handed
        // on.
        Singleton<UIWindowController>.Instance.CloseWindow("NoviceCreateRoleWin", true);
    }

    private void Btn_Hero_1_OnClick()
    {
        NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        // Clicks are ignored while the stage camera is moving, and this also blocks arrow and
        // swipe changes because they route through here. The stage receives the id on every
        // accepted click, but the UI refresh happens only when the id changes.
        if (currentDungeonStage != null && !currentDungeonStage.GetNoviceStageCameraMgr().GetIsMoving()) {
            currentDungeonStage.SetSelectHeroId(111);
            if (curHeroId != 111) {
                curHeroId = 111;
                SetHero();
            }
        }
    }

    private void Btn_Hero_2_OnClick()
    {
        NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        // Follows the same rule as Btn_Hero_1_OnClick, for id 120.
        if (currentDungeonStage != null && !currentDungeonStage.GetNoviceStageCameraMgr().GetIsMoving()) {
            currentDungeonStage.SetSelectHeroId(120);
            if (curHeroId != 120) {
                curHeroId = 120;
                SetHero();
            }
        }
    }

    private void Btn_Hero_3_OnClick()
    {
        NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        // Follows the same rule as Btn_Hero_1_OnClick, for id 125.
        if (currentDungeonStage != null && !currentDungeonStage.GetNoviceStageCameraMgr().GetIsMoving()) {
            currentDungeonStage.SetSelectHeroId(125);
            if (curHeroId != 125) {
                curHeroId = 125;
                SetHero();
            }
        }
    }

    private void Btn_ArrowL_OnClick()
    {
        // Steps left through 125 → 111 → 120. At 120 nothing happens, which matches the hidden
        // left arrow.
        if (curHeroId == 125) {
            Btn_Hero_1_OnClick();
        } else if (curHeroId == 111) {
            Btn_Hero_2_OnClick();
        }
    }

    private void Btn_ArrowR_OnClick()
    {
        // Steps right through 120 → 111 → 125. At 125 nothing happens, which matches the hidden
        // right arrow.
        if (curHeroId == 120) {
            Btn_Hero_1_OnClick();
        } else if (curHeroId == 111) {
            Btn_Hero_3_OnClick();
        }
    }

    private void SetHeroInfo(int _heroId)
    {
        RefheroIntro refheroIntro = RefheroIntro.GetRefData(_heroId);
        // If intro data is missing, the panel stays as it was; on a first selection this leaves
        // the attribute panel and confirm button hidden.
        if (refheroIntro == null) {
            return;
        }
        Go_HeroAttribute.SetActive(true);
        Btn_Confirm.gameObject.SetActive(true);
        Txt_Name.text = GameMessage.GetLang(refheroIntro.NameDes);
        RefIcon.SetSprite(Img_Type, refheroIntro.heroClassIcon);
        Txt_Info0.text = GameMessage.GetLang(refheroIntro.actorRange);
        Txt_Info1.text = GameMessage.GetLang(refheroIntro.heroClass);
        // heroStyle must hold at least three entries, giving one star rating for each attribute
        // row.
        SetHeroInfoStarLevel(Go_StarLevel1, refheroIntro.heroStyle[0]);
        SetHeroInfoStarLevel(Go_StarLevel2, refheroIntro.heroStyle[1]);
        SetHeroInfoStarLevel(Go_StarLevel3, refheroIntro.heroStyle[2]);
        Txt_Introduce.text = GameMessage.GetLang(refheroIntro.heroDes);
    }

    private void SetHeroInfoStarLevel(GameObject _go, int _starLevel)
    {
        if (_go != null) {
            // Shows the first _starLevel children and hides the rest. With 5 children and level 3,
            // children 0–2 show and 3–4 hide; a level of 0 or less hides them all.
            for (int i = 0; i < _go.transform.childCount; i++) {
                GameObject gameObject = _go.transform.GetChild(i).gameObject;
                if (gameObject != null) {
                    gameObject.SetActive(i < _starLevel);
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        BeginDragPostion = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 position = eventData.position;
        // A rightward swipe acts like the left arrow and a leftward swipe like the right arrow.
        // For example, a drag from x 100 to x 180 gives 80 > 50, so it goes left. Moves within ±50
        // do nothing.
        if (position.x - BeginDragPostion.x > dragTolerance) {
            Btn_ArrowL_OnClick();
        } else if (eventData.position.x - BeginDragPostion.x < -dragTolerance) {
            Btn_ArrowR_OnClick();
        }
    }
}
