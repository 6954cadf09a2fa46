/*
 * Edit-mode turret. When clicked, it toggles the E_UGC_Alert effect on its Bottom child, except in
 * tear-down state. A ScreenClickActionProcessor hides the effect when a click lands elsewhere.
 * AfterInit runs from both Initialize overloads: it stops the ping-pong movers, clears the shown
 * flag and registers the outside-click callback. CloseBoxCollider and OpenBoxCollider switch every
 * collider found in Awake, and closing also hides the effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 编辑模式下的箭塔
/// </summary>
public class UGCEditTurret : UGCBuilding
{
    Transform bottom;
    UGCBuildingPingPongMove[] pingPongMoveArray;
    ScreenClickActionProcessor clickOtherAreaProcessor;
    Collider[] boxCollider;

    bool hasShowAttackScope;
    #region UGCBuilding

    public override void Initialize(UGC_BUILDING_TYPE _type, int _id, Vector3 _postion, int _gridIndex)
    {
        base.Initialize(_type, _id, _postion, _gridIndex);
        AfterInit();
    }

    public override void Initialize(UGCGridSerilizeData _buildingData)
    {
        base.Initialize( _buildingData);

        AfterInit();
    }


    public override void Recycle()
    {
        base.Recycle();
        Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(this);
    }

    /// <summary>
    /// 使箭塔不可点击或者不可移动
    /// </summary>
    public void CloseBoxCollider()
    {
        for (int i = 0; i < boxCollider.Length; i++)
        {
            boxCollider[i].enabled = false;
        }

        //在关闭碰撞体的同时隐藏需要显示的范围
        if (hasShowAttackScope)
        {
            Singleton<SFXPlay>.Instance.Stop(bottom.gameObject, "E_UGC_Alert");
            hasShowAttackScope = false;
        }
    }

    public void OpenBoxCollider()
    {
        for (int i = 0; i < boxCollider.Length; i++)
        {
            boxCollider[i].enabled = true;
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        pingPongMoveArray = transform.GetComponentsInChildren<UGCBuildingPingPongMove>();
        bottom = transform.Find("Bottom");
        clickOtherAreaProcessor = UGUITool.AddMissingComponent<ScreenClickActionProcessor>(transform);
        // Passing true includes inactive colliders, so children that are disabled at Awake are
        // still switched later.
        boxCollider = transform.GetComponentsInChildren<Collider>(true);
}

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // In tear-down state the base click handling still runs, but the effect is not toggled.
        if (Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.TearDown)
        {
            return;
        }

        if (!hasShowAttackScope)
        {
            Singleton<SFXPlay>.Instance.Play(bottom.gameObject, "E_UGC_Alert");
            // hasShowAttackScope tracks whether the effect is playing. Every Stop call is guarded
            // by it, so each Play is matched by one Stop.
            hasShowAttackScope = !hasShowAttackScope;
        }
        else
        {
            Singleton<SFXPlay>.Instance.Stop(bottom.gameObject, "E_UGC_Alert");
            hasShowAttackScope = !hasShowAttackScope;
        }

    }

    void AfterInit()
    {
        hasShowAttackScope = false;
        for (int i = 0; i < pingPongMoveArray.Length;i++)
        pingPongMoveArray[i].enabled = false;

        clickOtherAreaProcessor.SetCallBack(ClickOtherAreaAction);

    }

    void ClickOtherAreaAction()
    {
        // When the effect is not shown, an outside click changes nothing.
        if (hasShowAttackScope)
        {
            Singleton<SFXPlay>.Instance.Stop(bottom.gameObject, "E_UGC_Alert");
            hasShowAttackScope = !hasShowAttackScope;
        }
    }
}
