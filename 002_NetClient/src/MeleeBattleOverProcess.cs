/*
 * Plays the end-of-melee-battle showcase, then opens the settlement window. A static Start
 * attaches this component to the current stage and launches one coroutine. The coroutine fades a
 * black sprite in front of the camera, loads the "bestshow_meleeBattle" layout config, and spawns
 * the MVP hero from the settlement data's BestHeroId at the configured pose. It then sets the
 * orbit camera's start and end framing and fades the sprite out. While the MVP plays "Show", it
 * adds the configured fight rewards to the player's currencies and queries the scene. Only on a
 * successful query does it open MeleeBattleSettlementWin with the same settlement data. m_Config
 * must be loaded before CreateMVP and SetCameraReady, which both read it.
 */
using System.Collections;
using UnityEngine;

public class MeleeBattleOverProcess : MonoBehaviour
{
    /// <summary>
    /// Renderer of the black overlay. CreateBlackDrop sets it, and the fade coroutines read it.
    /// </summary>
    SpriteRenderer m_BlackDropRenderer;
    /// <summary>
    /// The spawned MVP actor. Process plays its "Show" clip after the fade-out.
    /// </summary>
    Actor m_MvpActor;
    MeleeBattleSettlementWinBiz m_Biz;
    /// <summary>
    /// Showcase layout (positions, angles, camera distances and clip name). It is loaded partway
    /// through Process.
    /// </summary>
    GuildWarOverProcessData m_Config;

    /// <summary>
    /// Reuses an existing component on the stage if one is there, so the settlement data is
    /// assigned to that instance before the coroutine starts.
    /// </summary>
    public static void Start(MeleeBattleSettlementWinBiz _biz)
    {
        var p = UGUITool.AddMissingComponent<MeleeBattleOverProcess>(Singleton<StageMgr>.Instance.Stage);
        p.m_Biz = _biz;
        p.StartProcess();
    }

    protected void StartProcess()
    {
        StartCoroutine(Process());
    }

    IEnumerator Process()
    {
        //关闭控制摄像机
        OrbitFollowCameraCtrl.Instance.enabled = false;

        //场景中开启第三人称摄像机
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // Switches the dungeon stage to its third-person camera with fixed showcase parameters
        // while the orbit controller is disabled.
        stage.UseTpsCamera(false, 0, 0, 0, 0, 20, 0.3f, 0.4f);

        //黑幕
        CreateBlackDrop();
        // Waits for the fade-in, so the config load, MVP spawn and camera move all happen behind a
        // fully black screen.
        yield return StartCoroutine(DoShowBlackDrop());

        //解析格式化后的数据配置文件
        m_Config = Singleton<LocalAssetMgr>.Instance.Load_BestShowConfig("bestshow_meleeBattle");

        //生成MVP
        CreateMVP();

        //设置摄像机
        SetCameraReady();

        //黑幕消失
        OrbitFollowCameraCtrl.Instance.enabled = true;
        // The orbit controller is re-enabled before the fade-out, so the camera is already moving
        // toward the end framing as the scene becomes visible.
        yield return StartCoroutine(DoHideBlackDrop());

        //MVP角色表演
        m_MvpActor.Animator.Play("Show");
        // The reward setting is expected to be two comma-separated integers. For example, "30,500"
        // parses to duelistCoin 30 and gold 500.
        var rewardString = RefGeneral.GetStringValue("freePvPFightRewards", string.Empty);
        var gold = 0;
        var duelistCoin = 0;
        if (!string.IsNullOrEmpty(rewardString))
        {
            var rewards = rewardString.Split(',');
            // Any other part count, or a part that fails TryParse, leaves that value at 0.
            if (rewards.Length == 2)
            {
                int.TryParse(rewards[0], out duelistCoin);
                int.TryParse(rewards[1], out gold);
            }
        }
        
        Singleton<CurrencyMgr>.Instance.DuelistCoin.Value += gold;
        Singleton<CurrencyMgr>.Instance.GoldCount.Value += duelistCoin;

        // Nothing opens when the scene query reports failure.
        var tMetleBattleModel = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        tMetleBattleModel.Send_FreePvPQueryScene((_ok) =>
        {
            if (_ok)
            {
                Singleton<UIWindowController>.Instance.OpenWindowSync("MeleeBattleSettlementWin", m_Biz);
            }
        });
    }

    /// <summary>
    /// 生成黑色遮罩.
    /// </summary>
    void CreateBlackDrop()
    {
        // The overlay is parented to the orbit camera, 3.2 units in front of it, and scaled 90 by
        // 90 so the sprite spans the view at that distance.
        var blackDrop = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BlackDrop"));
        m_BlackDropRenderer = blackDrop.GetComponent<SpriteRenderer>();
        blackDrop.transform.SetParent(OrbitFollowCameraCtrl.Instance.cam.transform);
        blackDrop.transform.localRotation = Quaternion.identity;
        blackDrop.transform.localPosition = new Vector3(0, 0, 3.2f);
        blackDrop.transform.localScale = new Vector3(90, 90, 1);
    }

    /// <summary>
    /// 显示黑色遮罩.
    /// </summary>
    /// <returns>The show black drop.</returns>
    IEnumerator DoShowBlackDrop()
    {
        // Alpha rises by 2 × deltaTime per frame until it reaches 0.5. That takes about a quarter
        // second; at 60 fps each frame adds about 0.033, so roughly 15 frames.
        var timer = 0.0f;

        //颜色初始化
        m_BlackDropRenderer.color = new Color(1, 1, 1, 0);

        while (timer < 0.5f)
        {
            timer += 2f * Time.deltaTime;
            m_BlackDropRenderer.color = new Color(1, 1, 1, timer);
            yield return null;
        }

        // After the loop the alpha jumps from about 0.5 to fully opaque.
        m_BlackDropRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// 隐藏黑色遮罩.
    /// </summary>
    /// <returns>The hide black drop.</returns>
    IEnumerator DoHideBlackDrop()
    {
        // Alpha falls from 1 by deltaTime per frame, so the fade-out takes about one second.
        var timer = 1.0f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            m_BlackDropRenderer.color = new Color(1, 1, 1, timer);
            yield return null;
        }
    }

    /// <summary>
    /// 设置摄像机
    /// </summary>
    void SetCameraReady()
    {
        //Pivot
        var traceTrans = new GameObject();
        // An empty GameObject serves as the camera pivot, placed at the MVP position plus the
        // config offset.
        traceTrans.transform.position = m_Config.position + m_Config.offset;

        //Set TraceTarget with pivot and initial offset
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(traceTrans.transform, false);
        OrbitFollowCameraCtrl.Instance.destDistance = m_Config.cameraStartDistance;
        OrbitFollowCameraCtrl.Instance.destCameraRotSide = m_Config.cameraStartRotSide;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = m_Config.cameraStartRotUp;
        // Apply makes the camera take the start distance and angles at once.
        OrbitFollowCameraCtrl.Instance.Apply();

        //Apply Destination distance and Angle as soon as possible
        OrbitFollowCameraCtrl.Instance.offset = Vector3.up;
        // The end values set after Apply are the targets the controller damps toward over
        // cameraMoveTime, which produces the opening camera move.
        OrbitFollowCameraCtrl.Instance.destDistance = m_Config.cameraEndDistance;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = m_Config.cameraEndRotUp;
        OrbitFollowCameraCtrl.Instance.destCameraRotSide = m_Config.cameraEndRotSide;

        //Set Camera Move Damping Time
        OrbitFollowCameraCtrl.Instance.moveDampingDuration = m_Config.cameraMoveTime;
    }

    /// <summary>
    /// 加载MVP角色.
    /// </summary>
    void CreateMVP()
    {
        //加载MVP角色的内容进行上场展示
        var incarn = RefActor.GetRefData(m_Biz.BestHeroId);

        // Actor is added only if the factory object lacks one.
        var go = Singleton<ActorGoFactory>.Instance.Get(incarn);
        m_MvpActor = UGUITool.AddMissingComponent<Actor>(go);

        m_MvpActor.transform.position = m_Config.position;
        m_MvpActor.transform.eulerAngles = m_Config.eulerAngles;
        m_MvpActor.Exhibition(true, incarn, ActorMatType.InGame);
        UGUITool.AddMissingComponent<SFXEventHelper>(m_MvpActor);
        // Maps the actor's "NoneShow" state to the config's clip, which is what the later
        // Play("Show") call in Process shows.
        m_MvpActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(
            incarn.Id, m_MvpActor.Animator, "NoneShow", m_Config.showAnimatiomClipName);
        m_MvpActor.HideLifeBar();
        m_MvpActor.Animator.enabled = true;
    }
}
