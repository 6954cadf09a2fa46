/*
 * Shows a floating panel of five entrance buttons that follows a world target every frame and
 * opens the matching UGC windows. OnInitGUI caches the child controls, OnPreOpen works out clamp
 * ranges from the window and container sizes, and AddSubscribe takes the business object, the
 * unlock state and the red-point flags that later code reads. OnAfterOpen attaches the click
 * handlers and the red-point event, and OnPreClose removes them. LateUpdate projects the target
 * into UI space, shifts the panel above or below it, keeps it on screen and aims a pointer at the
 * target.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UGCCastleEntranceWin : UIBaseWindow
{
    /// <summary>
    /// Panel that LateUpdate moves each frame; its rect size feeds all three clamp ranges.
    /// </summary>
    private RectTransform buttonContainer;
    /// <summary>
    /// Only one of the two pointers is active at a time, chosen in LateUpdate by whether the target
    /// is in the lower half of the viewport.
    /// </summary>
    private RectTransform topPointer;
    private RectTransform bottomPointer;
    private Button btnCastleInfo;
    private Button btnDefend;
    private Button btnTile;
    private Button btnCultivate;
    private Button btnShop;

    private Image castleInfoRedPoint;
    private Image cardRedPoint;

    private GameObject defendlock;
    private GameObject tileLock;
    /// <summary>
    /// True when the base island step is below the UGCUnlockStep value; it gates the defend and
    /// tile buttons and their lock icons.
    /// </summary>
    private bool isLockBtn;

    private UGCCastleEntranceBiz biz;

    /// <summary>
    /// Minimum and maximum local x and y for the container centre, so that the container's edges
    /// stay inside the window.
    /// </summary>
    private Vector2 horizontalRange;
    private Vector2 verticalRange;
    /// <summary>
    /// Minimum and maximum local x for a pointer inside the container; the bottom pointer's width
    /// is used for both pointers.
    /// </summary>
    private Vector2 pointerHorizontalRange;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        buttonContainer = gameObject.GetChildControl<RectTransform>("Go_UGCCastleEntrance");
        topPointer = gameObject.GetChildControl<RectTransform>("Go_UGCCastleEntrance/Img_Adorn_Top");
        bottomPointer = gameObject.GetChildControl<RectTransform>("Go_UGCCastleEntrance/Img_Adorn_Bottom");

        btnCastleInfo = gameObject.GetChildControl<Button>("Go_UGCCastleEntrance/Btn_Info");
        btnDefend = gameObject.GetChildControl<Button>("Go_UGCCastleEntrance/Btn_Monster");
        btnTile = gameObject.GetChildControl<Button>("Go_UGCCastleEntrance/Btn_Trap");
        btnShop = gameObject.GetChildControl<Button>("Go_UGCCastleEntrance/Btn_Shop");
        btnCultivate = gameObject.GetChildControl<Button>("Go_UGCCastleEntrance/Btn_Upgrade");

        castleInfoRedPoint = gameObject.GetChildControl<Image>("Go_UGCCastleEntrance/Btn_Info/Img_RedPoint");
        cardRedPoint = gameObject.GetChildControl<Image>("Go_UGCCastleEntrance/Btn_Upgrade/Img_RedPoint");

        defendlock = btnDefend.transform.Find("Go_Lock").gameObject;
        tileLock = btnTile.transform.Find("Go_Lock").gameObject;

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();


        // 计算界面范围，目的是让棋盘按钮不超出屏幕显示，加上偏移量修正是为了反映出比例
        Rect r = (transform as RectTransform).rect;
        // Example: a 1920-wide window and a 400-wide container give (-760, 760), so the
        // container's edges can reach the window's edges but not pass them.
        horizontalRange = new Vector2(-r.width * 0.5f + buttonContainer.rect.width * 0.5f, r.width * 0.5f - buttonContainer.rect.width * 0.5f);
        verticalRange = new Vector2(-r.height * 0.5f + buttonContainer.rect.height * 0.5f, r.height * 0.5f - buttonContainer.rect.height * 0.5f);

        // Example: a 400-wide container and a 40-wide pointer give (-180, 180).
        pointerHorizontalRange = new Vector2(-buttonContainer.rect.width * 0.5f + bottomPointer.rect.width * 0.5f, buttonContainer.rect.width * 0.5f - bottomPointer.rect.width * 0.5f);

    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Later methods read biz.target and the red-point flags from this object, so the window
        // expects a UGCCastleEntranceBiz.
        biz = windowBiz as UGCCastleEntranceBiz;


        var mapm = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        // With a step of 0 the buttons are unlocked whenever Baseislandstep is not negative.
        int step = RefGeneral.GetIntValue("UGCUnlockStep", 0);
        isLockBtn = mapm.Baseislandstep < step;
        // SetActive is called only when the lock icon's state differs from the flag.
        if (defendlock.activeSelf != isLockBtn)
        {
            defendlock.gameObject.SetActive(isLockBtn);
        }
        if (tileLock.activeSelf != isLockBtn)
        {
            tileLock.gameObject.SetActive(isLockBtn);
        }
        // Initial red-point state; OnRedpointChange keeps it current while the event subscription
        // is active.
        cardRedPoint.gameObject.SetActive(biz.cardRedpoint);
        castleInfoRedPoint.gameObject.SetActive(biz.castleRedpoint);

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnCastleInfo.onClick.AddListener(BtnCastleInfo_OnClick);
        btnDefend.onClick.AddListener(BtnDefend_OnClick);
        btnTile.onClick.AddListener(BtnTile_OnClick);
        btnCultivate.onClick.AddListener(BtnCultivate_OnClick);
        btnShop.onClick.AddListener(BtnShop_OnClick);

        // Subscribed here and removed in OnPreClose, so red-point updates reach this window only
        // between those two steps.
        biz.RedpointUpdateEvent += OnRedpointChange;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // RemoveAllListeners clears every runtime listener on these buttons, not only the ones
        // added in OnAfterOpen.
        btnCastleInfo.onClick.RemoveAllListeners();
        btnDefend.onClick.RemoveAllListeners();
        btnTile.onClick.RemoveAllListeners();
        btnCultivate.onClick.RemoveAllListeners();
        btnShop.onClick.RemoveAllListeners();

        biz.RedpointUpdateEvent -= OnRedpointChange;

    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnCastleInfo_OnClick()
    {
        UGCHeadquartersInfoBiz biz = new UGCHeadquartersInfoBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeadquartersInfoWin", biz);
    }

    private void BtnDefend_OnClick()
    {
        // While locked, the click only shows the unlock tip and opens nothing.
        if (isLockBtn)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcUnlockTips"), 200, 1f);
            return;
        }

        UGCDefenseDeployBiz biz = new UGCDefenseDeployBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("UGCDefenseDeployWin", biz);
    }

    private void BtnTile_OnClick()
    {
        if (isLockBtn)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcUnlockTips"), 200, 1f);
            return;
        }

        // Unlike the other buttons, this one calls CloseAllWindow before opening its window.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        UGCTileEditBiz biz = new UGCTileEditBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin", biz);
    }

    private void BtnCultivate_OnClick()
    {
        UGCCardListBiz biz = new UGCCardListBiz(UGCCardListBiz.Category.All);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCardListWin", biz);
    }
    private void BtnShop_OnClick()
    {
        var model = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        // The shop window opens only after the UGC shop info request reports success; on failure
        // nothing happens.
        model.RequestShopInfo(ShopType.UGCShop, _ok =>
        {
            if (_ok)
            {
                MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
                GeneralShopBiz biz1 = new GeneralShopBiz(ShopType.UGCShop);
                Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopWin", biz1);
            }

        });

    }

    private void CloseWindow()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    private void OnRedpointChange()
    {
        cardRedPoint.gameObject.SetActive(biz.cardRedpoint);
        castleInfoRedPoint.gameObject.SetActive(biz.castleRedpoint);
    }

    protected void LateUpdate()
    {
        // Places the container at the target's UGUI position first; the clamping below then
        // corrects it in local space.
        Vector3 screenPosition = UI3DWidgetManager.WorldToUgui(biz.target.position, null);
        buttonContainer.position = screenPosition;

        Vector3 p = CameraManager.UGUICamera.WorldToViewportPoint(screenPosition);

        // 为了让指针对准目标，要考虑指针和棋盘的矩形边界与高度差
        // 当目标在屏幕下半（屏幕垂直范围的50%），此时指针设为在棋盘的下方
        // 反之则指针设为在棋盘的上方
        bool under = p.y < .5f;
        // The container moves by its full height, up when the target is low and down when it is
        // high, then is clamped. Example: a 200-high container at local y -300 with the target low
        // goes to -100 before clamping.
        buttonContainer.localPosition = new Vector3(
            Mathf.Clamp(buttonContainer.localPosition.x, horizontalRange.x, horizontalRange.y),
            Mathf.Clamp(buttonContainer.localPosition.y + (under ? (buttonContainer.rect.height) : (-buttonContainer.rect.height)), verticalRange.x, verticalRange.y),
            0
            );


        if (under)
        {
            topPointer.gameObject.SetActive(false);
            bottomPointer.gameObject.SetActive(true);
            // The pointer is first set to the target's x in world space, then clamped in local
            // space so it stays inside the container; its y is unchanged.
            bottomPointer.position = bottomPointer.position.SetX(screenPosition.x);
            bottomPointer.localPosition = bottomPointer.localPosition.SetX(Mathf.Clamp(bottomPointer.localPosition.x, pointerHorizontalRange.x, pointerHorizontalRange.y));
        }
        else
        {
            topPointer.gameObject.SetActive(true);
            bottomPointer.gameObject.SetActive(false);
            // Same steps as the bottom pointer, used when the target is in the upper half.
            topPointer.position = topPointer.position.SetX(screenPosition.x);
            topPointer.localPosition = topPointer.localPosition.SetX(Mathf.Clamp(topPointer.localPosition.x, pointerHorizontalRange.x, pointerHorizontalRange.y));
        }
    }
}
