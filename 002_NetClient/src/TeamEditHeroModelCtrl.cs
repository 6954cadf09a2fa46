/*
 * Shows one hero model slot on the team edit screen. InitCtrl binds the slot to a TeamEditBiz and
 * a slot index. After that, select and unselect events from the biz refresh the captain icon.
 * Clicking the model goes through a UIEventListener added in Awake and asks the biz to unselect
 * the slot's hero. Dragging spins the matching drag handler of the TeamEditBgWin window. Dispose
 * detaches the biz events and relies on InitCtrl having set the biz first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 攻守同盟中的某一个英雄
/// </summary>
public class TeamEditHeroModelCtrl : MonoBehaviour, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 队长标记
    /// </summary>
    private GameObject mGoLeaderIcon;
    /// <summary>
    /// Destory disposes these in reverse order and then empties the list.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    private TeamEditBiz mTeamEditBiz;
    /// <summary>
    /// 队伍列表的序列
    /// </summary>
    private int mIndex = -1;
    private GameObject mGo;

    /// <summary>
    /// 初始化控制器
    /// </summary>
    /// <param name="biz"></param>
    public void InitCtrl(TeamEditBiz biz, int index)
    {
        this.mTeamEditBiz = biz;
        this.mIndex = index;

        // Removing before adding keeps a single subscription per handler, even if InitCtrl runs
        // again for the same biz.
        mTeamEditBiz.SelectHeroEvent -= OnCaptainChange;
        mTeamEditBiz.UnSelectHeroEvent -= OnCaptainChange;
        mTeamEditBiz.SelectHeroEvent += OnCaptainChange;
        mTeamEditBiz.UnSelectHeroEvent += OnCaptainChange;

        // Sets the icon right away instead of waiting for the next selection event.
        OnCaptainChange();
    }

    public void Dispose()
    {
        mTeamEditBiz.SelectHeroEvent -= OnCaptainChange;
        mTeamEditBiz.UnSelectHeroEvent -= OnCaptainChange;
    }

    #region 事件处理
    /// <summary>
    /// 拖拽进行旋转
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag( PointerEventData eventData )
    {
        var win = Singleton<UIWindowController>.Instance.GetWindow<TeamEditBgWin>("TeamEditBgWin");
        if ( win == null )
        {
            return;
        }   

        var dragHandler = win.GetDragHandler(mIndex);
        if ( dragHandler == null )
        {
            return;
        }

        // A horizontal drag becomes yaw: dragging 10 pixels to the right lowers the Y angle by 10
        // degrees.
        dragHandler.transform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
    }

    public void OnEndDrag( PointerEventData eventData )
    {
        
    }
    #endregion

    #region 私有方法

    private void Awake()
    {
        this.mGoLeaderIcon = this.transform.Find("Img_TeamLeaderIcon").gameObject;
        mGo = this.gameObject;

        var eventListener = UGUITool.AddMissingComponent<UIEventListener>( mGo );
        if ( eventListener != null )
        {
            eventListener.onClick = OnModelSelected;
        }
    }

    /// <summary>
    /// 摧毁视图
    /// </summary>
    private void Destory()
    {
        for ( int i = subscribe.Count - 1; i >= 0; i-- )
        {
            subscribe[i].Dispose();
        }

        subscribe.Clear();
    }

    /// <summary>
    /// 是否这个英雄是队长标记开关
    /// </summary>
    private void OnCaptainChange()
    {
        if ( mTeamEditBiz == null )
        {
            return;
        }

        var captain = mTeamEditBiz.mMyCaptainId.Value;
        // The icon shows only when a captain is set (id above 0) and that captain is the hero in
        // this slot. For example, captain 1001 with slot hero 1001 shows it, and captain 0 hides
        // it on every slot.
        mGoLeaderIcon.SetActive(captain > 0 && captain == mTeamEditBiz.mHeroOrderList[mIndex].mInHeroId.Value);
    }

    /// <summary>
    /// 英雄模型被选中，取消选择该英雄
    /// </summary>
    private void OnModelSelected()
    {
        var heros = mTeamEditBiz.mHeroOrderList;
        var heroId = heros[mIndex].mInHeroId.Value;
        // -1 marks an empty slot, so clicking it does nothing.
        if ( heroId == -1 )
        {
            return;
        }

        mTeamEditBiz.UnSelectedHero( heroId );
    }
    #endregion

}
