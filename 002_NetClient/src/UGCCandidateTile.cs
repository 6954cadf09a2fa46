/*
 * Shows one trap tile the player can pick during UGC editing. Init stores the tile and its
 * UGCTileEditBiz, then draws the icon, level and selected marker. It also subscribes to the biz's
 * selected-tile changes so the marker follows the selection. A click either cancels or makes the
 * selection through the biz. Pointer down and up drive a hold timer, and both are ignored while a
 * guide step is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FMODUnity;

public class UGCCandidateTile : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private GameObject goSelected;
    private Image imgIcon;
    private Text txtLevel;
    private bool down;
    private float timer = 0f;
    private float responseTime = 1f;//长按触发响应的时间：s
    private bool isAlreadyBindcontroller;
    private UGCTile tile;
    private UGCTileEditBiz biz;
    /// <summary>
    /// Looked up once; DisplayTileInfo calls this before the first use of these references.
    /// </summary>
    private void BindController()
    {
        goSelected = transform.Find("Go_Selected").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Img_LevelBg/Txt_Level");
        isAlreadyBindcontroller = true;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_tile"></param>
    /// <param name="_tileProcessor"></param>
    public void Init(UGCTile _tile, UGCTileEditBiz _tileProcessor)
    {
        tile = _tile;
        biz = _tileProcessor;
        DisplayTileInfo();

        // Removing before adding keeps a single subscription when Init runs again.
        biz.SelectedTileChangeEvent -= OnSelectedTileChange;
        biz.SelectedTileChangeEvent += OnSelectedTileChange;
    }

    /// <summary>
    /// 销毁自己
    /// </summary>
    public void Dispose()
    {
        biz.SelectedTileChangeEvent -= OnSelectedTileChange;
    }

    /// <summary>
    /// 显示陷阱信息
    /// </summary>
    private void DisplayTileInfo()
    {
        if (!isAlreadyBindcontroller) BindController();
        goSelected.SetActive(UGCTile.Equals(biz.selectedTile, tile));
        // Trap data is looked up by both tile id and level.
        var refUgcTrap = RefUGCTrap.GetRefData(tile.id, tile.level);
        RefIcon.SetSprite(imgIcon, refUgcTrap.icon);
        // The level text uses the localized LvKey format with the tile level.
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), tile.level);
    }

    /// <summary>
    /// 选中陷阱修改回调
    /// </summary>
    private void OnSelectedTileChange()
    {
        goSelected.SetActive(UGCTile.Equals(biz.selectedTile, tile));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
            return;
        down = true;
        timer = 0f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
            return;
        down = false;
        timer = 0f;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        // Deselects only when this tile is the current selection and is not UGCTile.Zero. A Zero
        // tile always goes through TrySelectTile.
        bool deselect = !UGCTile.Equals(UGCTile.Zero, tile) && UGCTile.Equals(biz.selectedTile, tile);
        if (deselect)
        {
            int errorCode = 0;
            biz.TryCancelSelectedTile(tile, out errorCode);
        }
        else
        {
            int errorCode = 0;
            if (biz.TrySelectTile(tile, out errorCode))
            {
                // The sound plays only when the biz accepts the selection. Error codes are not
                // used.
                RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_selectcard");
            }
        }
    }

    private void LateUpdate()
    {
        if (down)
        {
            // Counts how long the pointer is held while pressed; responseTime is 1 second.
            timer += Time.deltaTime;
            if (timer > responseTime)
            {
            }
        }
    }

    private void DisplayMonsterDetail()
    {
        UGCTrapInfoBiz refBiz = new UGCTrapInfoBiz(tile);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTrapInfoWin", refBiz, null);
    }
}
