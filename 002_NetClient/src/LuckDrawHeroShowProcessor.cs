/*
 * Runs a full-screen reveal of a drawn hero. ShowNewHero stores a close callback, shows the
 * overlay and registers for the escape key. It then starts a coroutine that enables the draw
 * camera, plays the effect, fills in the class icon, stars, name, the 3D actor and, for an owned
 * hero, a shard-conversion line. After a configured delay the actor controller, the confirm hint
 * and raycasts are enabled and isHeroShowing drops to false. Only then can the close button or
 * escape reach ExitHeroShow, which releases the actor, hides the overlay and camera and fires the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LuckDrawHeroShowProcessor : SingletonMonoBehaviour<LuckDrawHeroShowProcessor>, IEscapeClickHandler
{
    public Transform HeroShowPoint;
    public Transform EffectPlayPoint;
    public StarLevelControl slvHero;
    public Text heroName;
    public Image imgClassIcon;
    public GraphicRaycaster graphicRaycaster;
    public Button btnClose;
    /// <summary>
    /// 碎片转换提示
    /// </summary>
    public Text txtTransformShardTip;
    public Text txtEnsureTips;
    public SocialShareBehavior share;

    Actor curShowActor;

    /// <summary>
    /// Filled in DrawHeroBasicInfo and read in ExitHeroShow using the last shown actorId; releasing
    /// the actor does not remove its entry.
    /// </summary>
    Dictionary<int, Actor> actorGameObjectDict = new Dictionary<int, Actor>();

    int actorId;
    /// <summary>
    /// Cleared right after it is invoked in ExitHeroShow, so a stored callback fires at most once;
    /// a second ShowNewHero before exit overwrites it.
    /// </summary>
    Action heroShowCallBack;

    bool m_IsHeroShowing;
    /// <summary>
    /// True only while Co_HeroShow is waiting out its delay; close and escape are both ignored
    /// during that window.
    /// </summary>
    public bool isHeroShowing
    {
        get { return m_IsHeroShowing; }
        private set { m_IsHeroShowing = value; }
    }

    void Start()
    {
        // The overlay starts hidden; ShowNewHero activates its object, but raycasts stay off until
        // the coroutine's delay has passed.
        graphicRaycaster.enabled = false;
        graphicRaycaster.gameObject.SetActive(false);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    /// <summary>
    /// 展示新英雄动画
    /// </summary>
    /// <param name="_actorId"> id </param>
    /// <param name="_heroStarLevel"> 几星 </param>
    /// <param name="_callBack"> 关闭时的回调 </param>
    /// <param name="_isActive"> 已经拥有的英雄 </param>
    /// <param name="_shardCount"> 已有英雄转换的碎片数量 </param>
    public void ShowNewHero(int _actorId, int _heroStarLevel, Action _callBack, bool _isActive = false, int _shardCount = 0)
    {
        heroShowCallBack = _callBack;
        graphicRaycaster.gameObject.SetActive(true);
        // The close-button path removes this handler itself after exiting.
        Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(this);
        StartCoroutine(Co_HeroShow(_actorId, _heroStarLevel, _isActive, _shardCount));
    }

    IEnumerator Co_HeroShow(int _actorId, int _heroStarLevel, bool _isActive = false, int _shardCount = 0)
    {
        // 3D相机打开 切换环境背景
        if (CameraManager.LuckDrawCamera != null)
        {
            CameraManager.LuckDrawCamera.enabled = true;
        }

        isHeroShowing = true;
        actorId     = _actorId;

        // 英雄特效播放
        Singleton<SFXPlay>.Instance.Play(EffectPlayPoint.gameObject, "movie_Divine_1", 1f, true);

        txtEnsureTips.gameObject.SetActive(false);
        // The share button shows only when the share function is open and team level is at least
        // ShareLevelLimit; the negated less-than equals >=.
        share.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen((int)FunctionOpenType.FT_SHARE) &&
                                   !(Singleton<CharacterMgr>.Instance.TeamLevel.Value < Singleton<GeneralDefine>.Instance.ShareLevelLimit));
        DrawHeroBasicInfo(_actorId, _heroStarLevel);

        if (_isActive)
        {
            txtTransformShardTip.gameObject.SetActive(true);
            DrawShardConvertInfo(_actorId, _heroStarLevel, _shardCount);
        }
        else
        {
            txtTransformShardTip.gameObject.SetActive(false);
        }

        // The delay comes from the general config key, and isHeroShowing stays true throughout, so
        // the reveal cannot be dismissed early.
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("LuckDrawHeroShowEnsureDelay"));
        
        // DrawHeroBasicInfo may not have obtained an actor when Request returned null.
        if (null != curShowActor)
        {
            // The controller is turned on only after the delay, so the actor takes no interaction
            // during the intro.
            curShowActor.Controller.enabled = true;
        }
        txtEnsureTips.gameObject.SetActive(true);

        graphicRaycaster.enabled = true;
        isHeroShowing = false;
    }

    void BtnClose_OnClick()
    {
        // Blocking exit while the coroutine runs keeps it from re-enabling the raycaster after
        // ExitHeroShow has turned it off.
        if (!isHeroShowing)
        {
            ExitHeroShow();
            Singleton<RollBackKeyMgr>.Instance.TryRemoveEscapeHandler(this);
        }
    }

    void DrawHeroBasicInfo(int _actorId, int _starLevel)
    {
        var actorId = _actorId;
        var starLevel = _starLevel;
        var refActor = RefActor.GetRefData(_actorId);
        // A class other than dps, tank or heals leaves the icon showing whatever sprite it had
        // before.
        ActorClass _class = (ActorClass)refActor.Class;

        // 设定伤害类型
        switch (_class)
        {
            case ActorClass.dps:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_dps_Big");
                break;
            case ActorClass.tank:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_tank_Big");
                break;
            case ActorClass.heals:
                RefIcon.SetSprite(imgClassIcon, "Icon_class_support_Big");
                break;
        }
        // star 设定星级显示图标
        slvHero.SetMaxStarLevel(starLevel);
        slvHero.SetStarLevel(starLevel);
        heroName.text = GameMessage.GetLang(refActor.Name);

        // Request may return null; then only text and icon are drawn, and the coroutine skips
        // enabling the controller.
        curShowActor = Singleton<UIActorManager>.Instance.Request(_actorId);
        if (null != curShowActor)
        {
            curShowActor.Exhibition(true, refActor, ActorMatType.InGame);
            curShowActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(actorId, curShowActor.Animator, "NoneShow", "Victory_1");
            // Scale is HeroInfoWinActorScale * 0.025; for example, a table value of 40 gives a
            // uniform scale of 1.
            curShowActor.transform.SetParentEx(HeroShowPoint, Vector3.zero, Quaternion.identity, Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f));
            curShowActor.Animator.Play("Show");
            curShowActor.gameObject.AddMissingComponent<ActorExhibitCtrl>();
            // Stored so ExitHeroShow can hand this same instance back to UIActorManager.
            actorGameObjectDict[actorId] = curShowActor;
        }
        else
        {
            CatDebugger.LogError("actor=null Race_" + refActor.ModelId);
        }
    }

    void DrawShardConvertInfo(int _actorId, int _starLevel, int _shardCount)
    {
        // The old star level comes from the player's existing hero record. The format string gets
        // old level, new level, the localized $Win_Main_03 text and the shard count, in that
        // order.
        var boHero      = HeroModule.BizHero.GetBoHeroData(_actorId);
        int oldStarlevel = boHero.starLevel;
        int newStarLevel = _starLevel;

        string heroNameText = GameMessage.GetLang("$Win_Main_03");
        txtTransformShardTip.gameObject.SetActive(true);
        txtTransformShardTip.text = string.Format(GameMessage.GetLang("LuckDrawHeroConvertToShard"), oldStarlevel, newStarLevel, heroNameText, _shardCount);
    }

    /// <summary>
    /// 退出英雄展示
    /// </summary>
    void ExitHeroShow()
    {
        Actor actor = null;
        // If no actor was stored for this id, nothing is released.
        if (actorGameObjectDict.TryGetValue(actorId, out actor))
        {
            Singleton<UIActorManager>.Instance.Release(actorId, actor);
        }

        // Unity's null check also catches destroyed objects, so these checks let ExitHeroShow run
        // while the scene is being torn down.
        if (EffectPlayPoint != null)
        {
            Singleton<SFXPlay>.Instance.Stop(EffectPlayPoint.gameObject, "movie_Divine_1");
        }
        curShowActor = null;

        if (graphicRaycaster != null)
        {
            graphicRaycaster.enabled = false;
            graphicRaycaster.gameObject.SetActive(false);
        }

        if (CameraManager.LuckDrawCamera != null)
        {
            CameraManager.LuckDrawCamera.enabled = false;
        }

        // Cleared after the call, so a repeated exit does not fire it again.
        if (null != heroShowCallBack)
        {
            heroShowCallBack();
            heroShowCallBack = null;
        }
    }

    /// <summary>
    /// Returns true when the reveal was closed and false while it is still timing. Unlike the close
    /// button, this path does not unregister itself.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (!isHeroShowing)
        {
            ExitHeroShow();
            return true;
        }
        return false;
    }
}
