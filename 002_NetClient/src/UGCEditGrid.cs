/*
 * Drives one cell of the UGC map editor: it shows the cell's path background, its placed-tile or
 * born-point icon and any stationed hero portrait, and it turns pointer input into edit requests.
 * Init binds the cell to a shared UGCTileEditBiz and subscribes to its events. Clicks and
 * path-drawing hovers call the biz's Try* methods. The biz then raises events that every
 * subscribed cell receives, and each cell compares the carried index with its own before
 * redrawing. Portraits and path patches are borrowed from and returned to the parent ground, so
 * `ground` must be set before Init runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UGC编辑的每个格子
/// </summary>
[DisallowMultipleComponent]
public class UGCEditGrid : MonoBehaviour, IPointerClickHandler,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// 格子状态枚举值
    /// </summary>
    public enum SignType
    {
        /// <summary>
        /// None draws the background derived from the path, while Allow and Forbid swap in fixed
        /// highlight sprites. TurretAllow has no case in SetState, so passing it leaves the cell
        /// unchanged.
        /// </summary>
        None=0,
        TurretAllow=1,
        Allow=2,
        Forbid=3,
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// 格子在地块中的索引值
    /// </summary>
    [SerializeField]
    private int m_Index;
    /// <summary>
    /// Set by Init and compared against the index carried by each biz event, so every cell
    /// subscribed to the same biz reacts only to events aimed at its own position.
    /// </summary>
    public int index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    /// <summary>
    /// 格子背景图
    /// </summary>
    public Image backGround;

    /// <summary>
    /// 格子状态图
    /// </summary>
    public Image sign;

    /// <summary>
    /// 父级地块脚本
    /// </summary>
    private UGCEditGround m_Ground;
    /// <summary>
    /// Used directly by Init, Dispose and the event handlers to borrow and return pooled portraits
    /// and path patches, so it must be assigned before Init.
    /// </summary>
    public UGCEditGround ground
    {
        get { return m_Ground; }
        set { m_Ground = value; }
    }

    /// <summary>
    /// 路点连接方式样式
    /// </summary>
    private int m_PathStyle;
    /// <summary>
    /// 0 means the cell is not on the path. Nonzero values come from CalculatePathStyle and encode
    /// both sprite and rotation, as decoded in SetState. Only RefreshPathNode writes it, and
    /// SetState(None) reads it to restore the path look after a highlight.
    /// </summary>
    public int pathStyle
    {
        get { return m_PathStyle; }
        private set { m_PathStyle = value; }
    }

    /// <summary>
    /// 路点连接补丁样式
    /// </summary>
    private int m_PatchStyle;
    /// <summary>
    /// Patch style last applied: 0 means no patch, 1 left, 2 right, 3 top, and any other value
    /// bottom. RefreshPathNode compares a new value against it to decide whether the current patch
    /// object can stay where it is.
    /// </summary>
    public int patchStyle
    {
        get { return m_PatchStyle; }
        private set { m_PatchStyle = value; }
    }

    /// <summary>
    /// 四个补丁位置~~~
    /// </summary>
    private Transform patchLeft;
    private Transform patchRight;
    private Transform patchTop;
    private Transform patchBottom;

    /// <summary>
    /// 路点连接补丁
    /// </summary>
    private GameObject pathPatch;

    /// <summary>
    /// 主控将领头像
    /// </summary>
    private HeroPortraitCtrl heroHead;
    //-----------------------------------------------------------------------
    /// <summary>
    /// 对应的编辑数据
    /// </summary>
    private UGCTileEditBiz biz;
    //-----------------------------------------------------------------------
    /// <summary>
    /// 初始化格子
    /// </summary>
    /// <param name="_index"></param>
    public void Init(int _index, UGCTileEditBiz _biz)
    {
        // Init may run again on a cell that already showed another index, so each step below
        // overwrites the earlier visual state instead of assuming a fresh object.
        index = _index;
        biz = _biz;

        //刷新路点连接方式
        RefreshPathNode(biz.IsPathNode(index));

        //将领站位
        if (biz.stationHero.index == index)
        {
            // This cell is where the hero is stationed. A portrait is borrowed from the ground,
            // parented here at 0.6 scale and filled from stationHero.
            heroHead = ground.RequestHeroHead();
            heroHead.gameObject.SetActive(true);
            heroHead.transform.SetParentEx(this.transform, Vector3.zero, Quaternion.identity, Vector3.one * 0.6f);
            heroHead.SetContent(biz.stationHero.heroId, biz.stationHero.rankLevel, biz.stationHero.level, biz.stationHero.starLevel);
        }
        else if (heroHead != null)
        {
            // No hero stands here, but a portrait remains from an earlier Init, so it is handed
            // back to the ground.
            ground.RecycleHeroHead();
            heroHead = null;
        }

        //图标
        UGCTileGridData _gridData;
        // A placed tile's thumbnail takes priority over the born-point icon. With neither present,
        // the sign image is hidden.
        if (biz.TryGetTiledGrid(index, out _gridData))
        {
            DrawTile(_gridData.tile);
            sign.gameObject.SetActive(true);
        }
        else if (biz.IsBornPathNode(index))
        {
            DrawBornNode();
            sign.gameObject.SetActive(true);
        }
        else
        {
            sign.gameObject.SetActive(false);
        }

        //EVENT
        biz.EditStateChangeEvent -= OnEditStateChange;
        biz.EditStateChangeEvent += OnEditStateChange;

        biz.AddPathNodeEvent -= OnAddPathNode;
        biz.AddPathNodeEvent += OnAddPathNode;

        biz.RemovePathNodeEvent -= OnRemovePathNode;
        biz.RemovePathNodeEvent += OnRemovePathNode;

        biz.SelectedTileChangeEvent -= OnSelectedTileChange;
        biz.SelectedTileChangeEvent += OnSelectedTileChange;

        biz.SelectedHeroChangeEvent -= OnSelectedHeroChange;
        biz.SelectedHeroChangeEvent += OnSelectedHeroChange;

        biz.TileEvent -= OnTile;
        biz.TileEvent += OnTile;

        biz.TearDownEvent -= OnTearDown;
        biz.TearDownEvent += OnTearDown;

        biz.StationHeroEvent -= OnStationHero;
        biz.StationHeroEvent += OnStationHero;

        biz.UnStationHeroEvent -= OnUnSationHero;
        biz.UnStationHeroEvent += OnUnSationHero;
    }
    /// <summary>
    /// 清理数据
    /// </summary>
    public void Dispose()
    {
        // Gives the borrowed portrait back to the ground so it can be reused.
        if (heroHead != null)
        {
            ground.RecycleHeroHead();
            heroHead = null;
        }
    }
    //-----------------------------------------------------------------------
    //---------------------------------
    //点击格子
    public void OnPointerClick(PointerEventData eventData)
    {
        // The interaction is reported first, before the path-drawing guard, so the report is sent
        // even when the click is otherwise ignored.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        //在画路点时禁止操作其他状态
        if (biz.drawPathNode)
            return;

        //只要是出生点就点击都能产生弹窗
        if (biz.IsBornPathNode(index))
        {
            // A negative result from GetBornPathNodeIndex opens no window under either function
            // type.
            int _index = biz.GetBornPathNodeIndex(index);
            switch (biz.functionType)
            {
                // Full editing: the deploy window for this born point opens, seeded with the born
                // index.
                case UGCTileEditBiz.FunctionType.All:
                    if (_index >= 0)
                    {
                        UGCDefenseDeployBiz _biz = new UGCDefenseDeployBiz(_index);
                        Singleton<UIWindowController>.Instance.OpenWindow("UGCDefenseDeployWin", _biz);
                    }
                    break;
                // View only: the enemy combat-matrix window opens, but only when the biz has data
                // for this born point.
                case UGCTileEditBiz.FunctionType.OnlyView:
                    if (_index >= 0)
                    {
                        UGCCombatMartix _data = biz.GetCombatMartix(_index);
                        if (_data != null)
                        {
                            UGCEnemyCombatMartixBiz __biz = new UGCEnemyCombatMartixBiz(_data, _index);
                            Singleton<UIWindowController>.Instance.OpenWindow("UGCEnemyCombatMartixWin", __biz);
                        }
                    }
                    break;
            }
            // Born cells return here whatever the function type, so they never reach tile
            // placement or hero stationing.
            return;
        }

        //放置状态
        switch (biz.state)
        {
            // Only the Tile and Station states respond to a click. Path, None and any other state
            // leave the cell untouched.
            case UGCTileEditBiz.State.Tile:
                ProcessTileStateClick();
                break;
            case UGCTileEditBiz.State.Station:
                ProcessStationStateClick();
                break;
        }
    }
    //鼠标经过格子
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Path drawing is driven by hovering rather than clicking. Entering a cell that is not on
        // the path tries to add it, and entering a cell already on the path tries to remove a
        // node. The biz decides what is valid and reports failures through an error code.
        if (!biz.drawPathNode)
            return;
        if (!biz.IsPathNode(index))
        {
            int _error = 0;
            if (!biz.TryAddPathNode(index, out _error))
                ProcessAddPathNodeError(_error);
        }
        else
        {
            int _error = 0;
            if (!biz.TryRemoveLastPathNode(index, out _error))
                ProcessRemovePathNodeError(_error);
        }
    }
    //鼠标经过格子
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!biz.drawPathNode)
            return;
    }
    //---------------------------------
    //编辑状态改变
    private void OnEditStateChange()
    {
        // Every edit state clears the highlight to None, which brings back the plain or path
        // background.
        switch(biz.state)
        {
            case UGCTileEditBiz.State.Path:
                SetState(SignType.None);
                break;
            case UGCTileEditBiz.State.Station:
                SetState(SignType.None);
                break;
            case UGCTileEditBiz.State.Tile:
                SetState(SignType.None);
                break;
            case UGCTileEditBiz.State.None:
                SetState(SignType.None);
                break;
        }
    }
    //选中放置区域改变
    private void OnSelectedTileChange()
    {
        // Comparing with UGCTile.Zero means no tile is selected, so highlights are cleared.
        if (UGCTile.Equals(biz.selectedTile, UGCTile.Zero))
        {
            SetState(SignType.None);
            return;
        }
        RefUGCTrap refData = RefUGCTrap.GetRefData(biz.selectedTile.id, biz.selectedTile.level);

        // TRAP, BARRIER and any unlisted type share one branch. Born points show Forbid, cells
        // valid for traps or barriers show Allow, and all other cells fall back to None. Only
        // TURRET uses its own set of valid cells.
        switch (refData.tileType)
        {
            case UGC_BUILDING_TYPE.TRAP:
            case UGC_BUILDING_TYPE.BARRIER:
            default:
                if (biz.IsBornPathNode(index))
                    SetState(SignType.Forbid);
                else if (biz.IsTrapOrBarrierNode(index))
                    SetState(SignType.Allow);
                else
                    SetState(SignType.None);
                break;
            case UGC_BUILDING_TYPE.TURRET:
                if (biz.IsTurretNode(index))
                    SetState(SignType.Allow);
                else
                    SetState(SignType.None);
                break;
        }
    }
    //选中主控将领改变
    private void OnSelectedHeroChange()
    {
        // A selectedHero of 0 means no hero is selected. Otherwise the valid cells for the hero
        // are the same as those for traps and barriers, and born points are marked Forbid.
        if (biz.selectedHero == 0)
        {
            SetState(SignType.None);
            return;
        }
        if (biz.IsBornPathNode(index))
            SetState(SignType.Forbid);
        else if (biz.IsTrapOrBarrierNode(index))
            SetState(SignType.Allow);
        else
            SetState(SignType.None);
    }

    /// <summary>
    /// 设置格子状态
    /// </summary>
    /// <param name="_state"></param>
    public void SetState(SignType _state)
    {
        // Allow and Forbid replace the sprite only. The rotation set by an earlier path style is
        // not touched, so it carries over until the next path redraw.
        switch (_state)
        {
            case SignType.Allow:
                RefIcon.SetSprite(backGround, "UGC_EditMap_04");
                break;
            case SignType.None:
                if (pathStyle == 0)
                {
                    RefIcon.SetSprite(backGround, "UgcMapDefault");
                }
                else
                {
                    // Decoding of pathStyle: for example, 6 gives type (6-1)/4 = 1 and angle
                    // (6-1)%4 = 1, so the cell uses the second path sprite rotated 90 degrees.
                    // Styles 1 to 4 pick the first sprite, 5 to 8 the second, and anything from 9
                    // upward the third.
                    int type = (pathStyle - 1) / 4;
                    int angle = (pathStyle - 1) % 4;
                    backGround.transform.localEulerAngles = new Vector3(0, 0, angle * 90);
                    RefIcon.SetSprite(backGround, type == 0 ? "UGC_EditMap_01" : (type == 1 ? "UGC_EditMap_02" : "UGC_EditMap_03"));
                }
                break;
            case SignType.Forbid:
                RefIcon.SetSprite(backGround, "UGC_EditMap_00");
                break;
        }
    }
    //-----------------------------------------------------------------------
    /// <summary>
    /// 刷新路点
    /// </summary>
    /// <param name="_isPath"></param>
    public void RefreshPathNode(bool _isPath)
    {
        // The style depends on both neighbours in the path order, so this must run again whenever
        // the node before or after this cell changes. The decode below matches the one in
        // SetState(None).
        if (_isPath)
        {
            //加路点操作
            int? _lastIndex2 = biz.GetLastNodeIndex(index);
            int? _nextIndex2 = biz.GetNextNodeIndex(index);
            pathStyle = UGCTileEditBiz.CalculatePathStyle(index, _lastIndex2, _nextIndex2);
            int type = (pathStyle - 1) / 4;
            int angle = (pathStyle - 1) % 4;
            backGround.transform.localEulerAngles = new Vector3(0, 0, angle * 90);
            RefIcon.SetSprite(backGround, type == 0 ? "UGC_EditMap_01" : (type == 1 ? "UGC_EditMap_02" : "UGC_EditMap_03"));
            //处理补丁
            int _patchStyle = UGCTileEditBiz.CalculatePathPatchStyle(index, _lastIndex2);
            // The patch depends only on the previous node. A style of 0 means no patch, so any
            // patch still held is returned.
            if (_patchStyle == 0)
            {
                if (pathPatch != null)
                {
                    ground.RecyclePathPatch(pathPatch);
                    pathPatch = null;
                }
            }
            else
            {
                // The anchor is chosen from the style: 1 left, 2 right, 3 top, and any other
                // nonzero value bottom.
                if (pathPatch == null)
                {
                    pathPatch = ground.RequestUGCEditPathPatch();
                    pathPatch.transform.SetParentEx(_patchStyle == 1 ? patchLeft : (_patchStyle == 2 ? patchRight : (_patchStyle == 3 ? patchTop : patchBottom)),
                        Vector3.zero, Quaternion.identity, Vector3.one);
                }
                else
                {
                    // An existing patch is reused while the style is unchanged. When the style
                    // changes, the old patch is returned and a new one is requested under the
                    // other anchor, rather than the old one being moved.
                    if (_patchStyle != this.patchStyle)
                    {
                        if (pathPatch != null)
                            ground.RecyclePathPatch(pathPatch);
                        pathPatch = ground.RequestUGCEditPathPatch();
                        pathPatch.transform.SetParentEx(_patchStyle == 1 ? patchLeft : (_patchStyle == 2 ? patchRight : (_patchStyle == 3 ? patchTop : patchBottom)),
                            Vector3.zero, Quaternion.identity, Vector3.one);
                    }
                }
            }
            // The new style is stored only after the comparison above, since that comparison needs
            // the previous value.
            patchStyle = _patchStyle;
        }
        else
        {
            // Leaving the path resets the sprite, returns the patch and sets both styles to 0.
            // SetState(None) then shows the default background.
            RefIcon.SetSprite(backGround, "UgcMapDefault");
            if (pathPatch != null)
            {
                ground.RecyclePathPatch(pathPatch);
                pathPatch = null;
            }
            patchStyle = 0;
            pathStyle = 0;
        }
    }
    /// <summary>
    /// 绘制出生点
    /// </summary>
    private void DrawBornNode()
    {
        RefIcon.SetSprite(sign, "Icon_BuildingPoint");
    }
    /// <summary>
    /// 绘制地块
    /// </summary>
    /// <param name="_tile"></param>
    private void DrawTile(UGCTile _tile)
    {
        // The thumbnail is taken from the reference row that matches the tile's id and level.
        RefUGCTrap refUgcTrap = RefUGCTrap.GetRefData(_tile.id, _tile.level);
        RefIcon.SetSprite(sign, refUgcTrap.ThumbnailIcon);
    }
    //---------------------------------
    /// <summary>
    /// 加路点事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnAddPathNode(int _index)
    {
        //以下处理为绘制的节点后更替补丁
        int? _lastindex = biz.GetLastNodeIndex(_index);
        // A cell needs a redraw when it is the node just added, or when it is the node before that
        // one, because its outgoing direction has now changed.
        if ((_lastindex == index && _lastindex != null) || _index == index)
            RefreshPathNode(biz.IsPathNode(index));

        //以下处理为出生点会被覆盖问题
        UGCTileGridData _gridData;
        // Redrawing the path does not touch the sign, so when no tile is placed here the
        // born-point icon is restored, or the sign is hidden, based on the biz data.
        if (!biz.TryGetTiledGrid(index, out _gridData))
        {
            if (biz.IsBornPathNode(index))
            {
                DrawBornNode();
                sign.gameObject.SetActive(true);
            }
            else
            {
                sign.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 删除路点事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnRemovePathNode(int _index)
    {
        // Besides the removed cell, the cell at startingPointPathNode is also redrawn. Every other
        // cell only resyncs its sign below.
        if (biz.startingPointPathNode == index || _index == index)
            RefreshPathNode(biz.IsPathNode(index));

        //以下处理为出生点会被覆盖问题
        UGCTileGridData _gridData;
        if (!biz.TryGetTiledGrid(index, out _gridData))
        {
            if (biz.IsBornPathNode(index))
            {
                DrawBornNode();
                sign.gameObject.SetActive(true);
            }
            else
            {
                sign.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 放置事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnTile(int _index)
    {
        // Every subscribed cell receives this event, so all but the target cell return here.
        if (index != _index)
            return;

        // Highlights are recomputed with the same rules as OnSelectedTileChange, so the cell
        // reflects whether the current selection could still go here.
        if (UGCTile.Equals(biz.selectedTile, UGCTile.Zero))
        {
            SetState(SignType.None);
        }
        else
        {
            RefUGCTrap refData = RefUGCTrap.GetRefData(biz.selectedTile.id, biz.selectedTile.level);
            switch (refData.tileType)
            {
                case UGC_BUILDING_TYPE.TRAP:
                case UGC_BUILDING_TYPE.BARRIER:
                default:
                    if (biz.IsBornPathNode(index))
                        SetState(SignType.Forbid);
                    else if (biz.IsTrapOrBarrierNode(index))
                        SetState(SignType.Allow);
                    else
                        SetState(SignType.None);
                    break;
                case UGC_BUILDING_TYPE.TURRET:
                    if (biz.IsTurretNode(index))
                        SetState(SignType.Allow);
                    else
                        SetState(SignType.None);
                    break;
            }
        }
        // Feedback such as the sound and the success tip is given only when the biz now records a
        // tile at this index.
        UGCTileGridData _gridData;
        if (biz.TryGetTiledGrid(_index, out _gridData))
        {
            DrawTile(_gridData.tile);
            sign.gameObject.SetActive(true);
            //成功了播放声音
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_trap", Vector3.zero);
            GameMessage.TipsMessage(GameMessage.GetLang("BuildSuccessful"));
        }
    }
    /// <summary>
    /// 拆除事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnTearDown(int _index)
    {
        // Follows the same recompute-then-redraw order as OnTile, but falls back to the born icon
        // or hides the sign once the tile is gone.
        if (index != _index)
            return;

        if (UGCTile.Equals(biz.selectedTile, UGCTile.Zero))
        {
            SetState(SignType.None);
        }
        else
        {
            RefUGCTrap refData = RefUGCTrap.GetRefData(biz.selectedTile.id, biz.selectedTile.level);
            switch (refData.tileType)
            {
                case UGC_BUILDING_TYPE.TRAP:
                case UGC_BUILDING_TYPE.BARRIER:
                default:
                    if (biz.IsBornPathNode(index))
                        SetState(SignType.Forbid);
                    else if (biz.IsTrapOrBarrierNode(index))
                        SetState(SignType.Allow);
                    else
                        SetState(SignType.None);
                    break;
                case UGC_BUILDING_TYPE.TURRET:
                    if (biz.IsTurretNode(index))
                        SetState(SignType.Allow);
                    else
                        SetState(SignType.None);
                    break;
            }
        }
        UGCTileGridData _gridData;
        if (biz.TryGetTiledGrid(index, out _gridData))
        {
            DrawTile(_gridData.tile);
            sign.gameObject.SetActive(true);
        }
        else if (biz.IsBornPathNode(index))
        {
            DrawBornNode();
            sign.gameObject.SetActive(true);
        }
        else
        {
            sign.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 主控将领站位事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnStationHero(int _index)
    {
        if (index != _index)
            return;

        // A new portrait is borrowed from the ground, parented and filled the same way as in Init.
        heroHead = ground.RequestHeroHead();
        heroHead.gameObject.SetActive(true);
        heroHead.transform.SetParentEx(this.transform, Vector3.zero, Quaternion.identity, Vector3.one * 0.6f);
        heroHead.SetContent(biz.stationHero.heroId, biz.stationHero.rankLevel, biz.stationHero.level, biz.stationHero.starLevel);

        //成功了播放声音
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_trap", Vector3.zero);
        GameMessage.TipsMessage(GameMessage.GetLang("StationSuccessful"));
    }
    /// <summary>
    /// 主控将领移除事件
    /// </summary>
    /// <param name="_index"></param>
    private void OnUnSationHero(int _index)
    {
        // Only the cell with the matching index returns its portrait. Cells without one ignore the
        // event.
        if (index != _index)
            return;

        if (heroHead != null)
        {
            ground.RecycleHeroHead();
            heroHead = null;
        }
    }
    //---------------------------------
    /// <summary>
    /// 放置状态下点击格子
    /// </summary>
    private void ProcessTileStateClick()
    {
        UGCTileGridData _gridData;
        // The result of TryGetTiledGrid is not checked, so for an empty cell the comparison below
        // uses whatever _gridData it returned.
        biz.TryGetTiledGrid(index, out _gridData);
        //未选中地块或选中的与已放置的相同则拆除
        if (UGCTile.Equals(biz.selectedTile, UGCTile.Zero) || UGCTile.Equals(biz.selectedTile, _gridData.tile))
        {
            // Tear-down happens in two cases: when no tile is selected, or when clicking a cell
            // that already holds the selected tile, which toggles it off.
            int _error = 0;
            if (!biz.TryTearDown(index, out _error))
                ProcessTearDownError(_error);
        }
        else
        {
            int _error = 0;
            RefUGCTrap refData = RefUGCTrap.GetRefData(biz.selectedTile.id, biz.selectedTile.level);
            // Only TRAP, BARRIER and TURRET are placed by a click. Any other type falls through
            // and nothing happens.
            switch (refData.tileType)
            {
                case UGC_BUILDING_TYPE.TRAP:
                case UGC_BUILDING_TYPE.BARRIER:
                    if (!biz.TryTileTrapOrBarrier(biz.selectedTile, index, out _error))
                        ProcessTrapAndBarrierTileError(_error);
                    break;
                case UGC_BUILDING_TYPE.TURRET:
                    if (!biz.TryTileTurret(biz.selectedTile, index, out _error))
                        ProcessTurretTileError(_error);
                    break;
            }
        }
    }
    /// <summary>
    /// 站位状态下点击格子
    /// </summary>
    private void ProcessStationStateClick()
    {
        //未选中将领或点击已站位的格子则取消站位
        if (biz.selectedHero == 0 || index == biz.stationHero.index)
        {
            // Unstationing happens in two cases: when no hero is selected, or when clicking the
            // cell where the hero already stands.
            int _error = 0;
            if (!biz.TryUnStationHero(index, out _error))
                ProcessUnStationError(_error);
        }
        else
        {
            int _error = 0;
            // The selected hero is stationed on this cell. The portrait is drawn later, when the
            // biz raises StationHeroEvent, not here.
            if (!biz.TryStationHero(biz.selectedHero, index, out _error))
                ProcessStationError(_error);
        }
    }
    //---------------------------------
    /// <summary>
    /// 处理添加路点出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessAddPathNodeError(int _error)
    {
        // Only code 2 produces feedback, a refusal sound. Every other code stays silent.
        switch (_error)
        {
            case 1: break;
            case 2:
                FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_ugcnop", Vector3.zero);
                break;
        }
    }
    /// <summary>
    /// 处理删除路点出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessRemovePathNodeError(int _error)
    {
        switch (_error)
        {
            case 1: break;
            case 2: break;
        }
    }
    /// <summary>
    /// 处理埋设陷阱和障碍物出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessTrapAndBarrierTileError(int _error)
    {
        // Codes 2 and 3 show the refusal tip, and 6 and 7 show the layout-limit tip. Every other
        // code is silent.
        switch (_error)
        {
            case 1: break;
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutRefuseTips"));
                break;
            case 3:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutRefuseTips"));
                break;
            case 4: break;
            case 5: break;
            case 6:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutLimit"));
                break;
            case 7:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutLimit"));
                break;
        }
    }
    /// <summary>
    /// 处理埋设炮塔出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessTurretTileError(int _error)
    {
        // Codes 2 and 3 show the refusal tip, and 5 shows the layout-limit tip. Every other code
        // is silent.
        switch (_error)
        {
            case 1: break;
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutRefuseTips"));
                break;
            case 3:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutRefuseTips"));
                break;
            case 4: break;
            case 5:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutLimit"));
                break;
        }
    }
    /// <summary>
    /// 处理移除地块出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessTearDownError(int _error)
    {

    }
    /// <summary>
    /// 处理主控将领站位出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessStationError(int _error)
    {
        // Code 2 shows the refusal tip and 3 shows its own hero-station tip. Every other code is
        // silent.
        switch (_error)
        {
            case 1: break;
            case 2:
                GameMessage.TipsMessage(GameMessage.GetLang("LayoutRefuseTips"));
                break;
            case 3:
                GameMessage.TipsMessage(GameMessage.GetLang("HeroStationTips_2"));
                break;
            case 4: break;
        }
    }
    /// <summary>
    /// 处理主控将领取消站位出错问题
    /// </summary>
    /// <param name="_error"></param>
    private void ProcessUnStationError(int _error)
    {

    }
    //-----------------------------------------------------------------------
    //---------------------------------
    // Unity API
    private void Awake()
    {
        // A plain name makes Transform.Find search only direct children, so the four patch anchors
        // must be immediate children with exactly these names. RefreshPathNode parents patches
        // under them.
        patchLeft = this.transform.Find("Patch_Left");
        patchRight = this.transform.Find("Patch_Right");
        patchTop = this.transform.Find("Patch_Top");
        patchBottom = this.transform.Find("Patch_Bottom");
    }
}
