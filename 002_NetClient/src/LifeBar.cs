/*
 * Keeps a pooled head-up bar in step with one actor's Hp and SuperArmor properties. Init binds the
 * bar to the actor and its mount point and subscribes to both properties. The subscription
 * callbacks rescale the MultipProgress bars and call Show. Unless isAlwaysShow is set, each Show
 * restarts a countdown of the HideLifeBarTime setting, after which Hide switches the bar parts off
 * again. Dropping below 20% health, or running outside Standalone gameplay, keeps the bar visible
 * until the next Init. Recycle undoes Init's subscriptions and message handlers and hands the
 * object back to LifeBarMgr under the style it was requested with.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UniRx;

public class LifeBar : FollowGameObject
{
    //图片背景框
    public Image imgBg;
    //血槽
    public MultipProgress mpbBloodBar;
    //霸体槽
    public MultipProgress mpbBatiBar;
    //霸体槽是否需要在霸体血为0时闪烁
    public bool batiTwinkle = false;
    /// <summary>
    /// Flash targets switched on when this actor's super armor empties and off when it regains;
    /// they react only when batiTwinkle was set at Init.
    /// </summary>
    public ImageEffect batiBarImageEffect01;
    public ImageEffect batiBarImageEffect02;
    //等级坐标
    public RectTransform rectLevel;
    //等级文本
    public Text txt_Level;
    //Name
    public Text txt_Name;

    /// <summary>
    /// Actor whose properties drive the bar; Init sets it and Recycle clears it, so the callbacks
    /// treat null as not bound.
    /// </summary>
    private Actor owner;

    /// <summary>
    /// Style the bar was requested with; Recycle passes it back so LifeBarMgr returns the object to
    /// the same pool.
    /// </summary>
    private LifeBarStyle style;

    private bool isPlayerStyle = true;

    /// <summary>
    /// UniRx subscriptions to Hp and SuperArmor; they are disposed and refilled together, so at
    /// most one pair is live.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// Level label position taken from the prefab; Show restores it after Hide has moved the label
    /// to the anchor origin.
    /// </summary>
    private Vector2 rectLevelOriginalPosition;

    /// <summary>
    /// Seconds a bar that is not always shown stays visible after the last Show; read once from the
    /// HideLifeBarTime setting, with 0 as the default.
    /// </summary>
    private float duration = 0;

    private bool isAlwaysShow = false;

    /// <summary>
    /// Tracks whether the parts are switched on; Hide and the callbacks check it to skip redundant
    /// toggles.
    /// </summary>
    private bool isShowing = false;

    protected override void OnAwake()
    {
        base.OnAwake();
        if (rectLevel != null)
        {
            rectLevelOriginalPosition = rectLevel.anchoredPosition;
        }

        duration = RefGeneral.GetFloatValue("HideLifeBarTime", 0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A destroyed bar still goes through Recycle, so its subscriptions and message handlers
        // are released and the pool is told.
        Recycle();
    }

    private void SubscribeHpAndSuperArmor( )
    {
        if (owner != null)
        {
            // Disposing first keeps repeated calls from OnEnable and Init from stacking duplicate
            // subscriptions.
            UGUITool.DisposeSubscribeList(subscribe);
            if (owner.ActorData == null)
            {
                CatDebugger.Log($"{owner.name}的血条的订阅出错,");
                return;
            }
            subscribe.Add(owner.ActorData.Properties.Hp.Subscribe(x =>
            {
                OnActorHpChange(x);
            }));
            subscribe.Add(owner.ActorData.Properties.SuperArmor.Subscribe(x =>
            {
                OnActorSuperArmorChange(x);
            }));
        }
    }

    private void OnEnable()
    {
        // Re-binds when a pooled object is reactivated; does nothing while owner is null, as
        // before Init or after Recycle.
        SubscribeHpAndSuperArmor();
    }

    private void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    public void Init(Actor _actor, LifeBarStyle _style, Vector3 _offSet, bool _isAlwaysShow = false, string _name = "")
    {
        owner = _actor;
        style = _style;
        // followObj and offset belong to FollowGameObject, which places the bar at this offset
        // from the actor's mount point.
        followObj = _actor.MountPoint;
        offset = _offSet;
        this.name = "Lifebar_" + _actor.name;

        var hp = owner.ActorData.Properties.Hp.Value;
        var maxHp = owner.ActorData.Properties.MaxHp.Value;
        var superArmor = owner.ActorData.Properties.SuperArmor.Value;
        var maxSuperArmor = owner.ActorData.Properties.MaxSuperArmor.Value;

        var level = owner.ActorData.Properties.MonstetLevel;
        ResetLevel(level);

        if(txt_Name != null)
        {
            if (_name != null && !_name.Equals(string.Empty))
            {
                txt_Name.gameObject.SetActive(true);
                txt_Name.text = _name;
            }else
            {
                txt_Name.gameObject.SetActive(false);
            }
        }

        // Bars start at the current ratio; for example, 350 of 500 Hp gives 0.7.
        mpbBloodBar.Init(hp / (float)maxHp);
        if (mpbBatiBar != null)
        {
            mpbBatiBar.Init(superArmor / (float)maxSuperArmor);
        }

        // Only standalone play honours the caller's flag; any other gameplay type keeps the bar
        // visible at all times.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            isAlwaysShow = _isAlwaysShow;
        }else
        {
            // 多人默认是一直显示血条
            isAlwaysShow = true;
        }
        // The bar is subscribed before the visibility check, and from here on the property
        // callbacks, which call Show, can act on it.
        SubscribeHpAndSuperArmor();
        if(isAlwaysShow == false)
        {
            // Hide acts only when isShowing is true, so a pooled bar that is already hidden stays
            // as it is.
            Hide();
        }

        if (batiTwinkle)
        {
            // Unregistering before registering keeps a reused bar from ending up with the same
            // handlers twice.
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, OnSuperArmorToEmpty);
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorRegain, OnSuperArmorToMax);
            MsgSender.RegisterMsg(SendType.ActorSuperArmorEmpty, OnSuperArmorToEmpty);
            MsgSender.RegisterMsg(SendType.ActorSuperArmorRegain, OnSuperArmorToMax);
        }else
        {
            // Without batiTwinkle both handlers are removed, so a reused bar does not keep
            // handlers from an earlier Init.
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, OnSuperArmorToEmpty);
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorRegain, OnSuperArmorToMax);
        }
}

    public void ResetLevel(int level)
    {
        if(txt_Level != null)
        {
            txt_Level.text = level.ToString();
        }
        
    }

    public void Recycle()
    {
        // The bar is hidden and unbound before LifeBarMgr takes it back, and owner is cleared
        // last.
        Hide();
        MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, OnSuperArmorToEmpty);
        MsgSender.UnregisterMsg(SendType.ActorSuperArmorRegain, OnSuperArmorToMax);

        UGUITool.DisposeSubscribeList(subscribe);

        LifeBarMgr.Recycle(this, style);
        owner = null;
    }

    /// <summary>
    /// 角色血量改变回调函数
    /// </summary>
    void OnActorHpChange(int _hp)
    {
        // A missing or dead actor hides the bar instead of updating it.
        if (owner == null || owner.ActorData == null || owner.ActorData.IsDead())
        {
            if(isShowing == true)
            {
                Hide();
            }
            return;
        }


        var maxHp = owner.ActorData.Properties.MaxHp.Value;
        if (mpbBloodBar)
        {
            mpbBloodBar.SetValue(_hp / (float)maxHp);
        }
        

        // Falling below 20% pins the bar visible until the next Init; for example, 19 of 100 gives
        // 0.19 and sets isAlwaysShow.
        if (!isAlwaysShow && _hp / (float)maxHp < 0.2f)
        {
            isAlwaysShow = true;
        }

        // Any change makes a hidden bar show again; when the bar is not always shown, this also
        // restarts the hide countdown.
        if(isShowing == false)
        {
            Show();
        }
    }

    /// <summary>
    /// 角色霸体槽改变回调函数
    /// </summary>
    void OnActorSuperArmorChange( int _superArmor)
    {
        if (owner == null || owner.ActorData == null || owner.ActorData.IsDead())
        {
            if (isShowing == true)
            {
                Hide();
            }
            return;
        }
        var maxSuperArmor = owner.ActorData.Properties.MaxSuperArmor.Value;
        if (mpbBatiBar)
        {
            mpbBatiBar.SetValue(_superArmor / (float)maxSuperArmor);
        }
        if (isShowing == false)
        {
            Show();
        }
    }

    private void Show()
    {
        // A dead actor's bar is never shown again.
        if (owner != null && owner.ActorData != null && owner.ActorData.IsDead())
        {
            return;
        }

        if (imgBg != null)
            imgBg.gameObject.SetActiveEx(true);
        if (mpbBloodBar != null)
            mpbBloodBar.gameObject.SetActiveEx(true);
        if (mpbBatiBar != null)
            mpbBatiBar.gameObject.SetActiveEx(true);
        if (txt_Name != null)
            txt_Name.gameObject.SetActive(true);

        isShowing = true;

        // 初始化血量和霸体
        if (mpbBloodBar != null)
        {
            // Both values are re-read from the properties, so both bars are current and not just
            // the one whose change triggered Show.
            var hp = owner.ActorData.Properties.Get(ActorPropertyType.Hp).Value;
            var maxHp = owner.ActorData.Properties.Get(ActorPropertyType.MaxHp).Value;
            mpbBloodBar.SetValue(hp / (float)maxHp);
        }
        if (mpbBatiBar != null)
        {
            var superArmor = owner.ActorData.Properties.Get(ActorPropertyType.SuperArmor).Value;
            var maxSuperArmor = owner.ActorData.Properties.Get(ActorPropertyType.MaxSuperArmor).Value;
            mpbBatiBar.SetValue(superArmor / (float)maxSuperArmor);
        }

        if (rectLevel != null)
        {
            rectLevel.anchoredPosition = rectLevelOriginalPosition;
        }

        if (isAlwaysShow == false)
        {
            // Stopping by name first resets the countdown, so each Show gives a full duration
            // before the bar hides.
            StopCoroutine("CO_WaitForHide");
            StartCoroutine("CO_WaitForHide");
        }
    }

    void Hide()
    {
        if(isShowing == false)
        {
            return;
        }

        if (imgBg != null)
            imgBg.gameObject.SetActiveEx(false);

        if (mpbBloodBar != null)
            mpbBloodBar.gameObject.SetActiveEx(false);

        if (mpbBatiBar != null)
            mpbBatiBar.gameObject.SetActiveEx(false);

        if (txt_Name != null)
            txt_Name.gameObject.SetActive(false);
        if (rectLevel != null)
        {
            // The level label is not switched off; it is moved to the anchor origin instead.
            rectLevel.anchoredPosition = Vector2.zero;
        }
        isShowing = false;
    }

    IEnumerator CO_WaitForHide()
    {
        // Counts down by frame time; for example, duration 3 at 60 frames per second hides after
        // about 180 frames. With duration 0 the loop is skipped, and Hide runs during the
        // StartCoroutine call in Show.
        float reTime = duration;
        while (reTime > 0)
        {
            reTime -= Time.deltaTime;
            yield return null;
        }
        Hide();
    }
    #region 监听信息

    void OnSuperArmorToMax(params object[] _obj)
    {
        // The first payload element is the actor whose super armor changed; only messages for this
        // bar's own ActorData change the flash.
        var actorInfo = _obj[0] as ActorInfo;
        if (actorInfo == owner.ActorData)
        {
            if (batiBarImageEffect01 != null)
            {
                batiBarImageEffect01.SetFlash(false);
            }
            if (batiBarImageEffect02 != null)
            {
                batiBarImageEffect02.SetFlash(false);
            }
        }
    }

    void OnSuperArmorToEmpty(params object[] _obj)
    {
        var actorInfo = _obj[0] as ActorInfo;
        if (actorInfo == owner.ActorData)
        {
            if (batiBarImageEffect01 != null)
            {
                batiBarImageEffect01.SetFlash(true);
            }
            if (batiBarImageEffect02 != null)
            {
                batiBarImageEffect02.SetFlash(true);
            }
        }
    }

    #endregion
}
