/*
 * Runs the end-of-match sequence of a guild war as one coroutine on the stage object. It fades in
 * a black backdrop in front of the camera, spawns the MVP model and places the camera at
 * configured start values, then picks the MVP stats from the winning team. It fades the backdrop
 * out, plays the model's Show animation and shows GuildWarBestShowWin for a configured time, then
 * opens the win or failure window with the same fight result. Start must be used as the entry
 * point, because it sets the config, result and actor id that every later step reads.
 */
using NetClient;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarOverProcess : MonoBehaviour
{
    private SpriteRenderer                          m_BlackDropRenderer;
    private Actor                                   m_MvpActor;
    private int                                     m_ActorID;
    private GuildWar5V5FightResBiz                  m_OverWinBiz;
    private GuildWarOverProcessData                 m_Config;

    public static void Start(GuildWar5V5FightResBiz overWinBiz, int modelId, string configName)
    {
        // AddMissingComponent reuses the component if the stage already has one, so the fields
        // below are overwritten on that instance.
        GuildWarOverProcess pc = Singleton<StageMgr>.Instance.Stage.gameObject.AddMissingComponent<GuildWarOverProcess>();
        pc.m_Config = Singleton<LocalAssetMgr>.Instance.Load_BestShowConfig(configName);
        pc.m_OverWinBiz = overWinBiz;
        pc.m_ActorID = modelId;
        pc.StartProcess();
    }

    protected void StartProcess()
    {
        StartCoroutine(DoProcess());
    }

    IEnumerator DoProcess()
    {
        // Camera following is off while the backdrop is opaque and the camera is repositioned, and
        // it comes back on just before the fade-out.
        OrbitFollowCameraCtrl.Instance.enabled = false;
        CreateBlackDrop();

        yield return StartCoroutine(DoShowBlackDrop());

        CreateMVP();

        SetCameraReady();

        Singleton<UIWindowController>.Instance.CloseWindow("GuildWar5V5BattleWin", true);

        // Computed after the battle window closes but before the fade-out, so the show window can
        // open with it later.
        GuildWarBestShowWinBiz biz = CalculateMVP();

        yield return new WaitForSeconds(1f);

        OrbitFollowCameraCtrl.Instance.enabled = true;
        yield return StartCoroutine(DoHideBlackDrop());

        m_MvpActor.Animator.Play("Show");

        Singleton<UIWindowController>.Instance.OpenWindowSync("GuildWarBestShowWin", biz);

        // The show window stays up for the configured number of seconds before the result window
        // replaces it.
        yield return new WaitForSeconds(m_Config.waittingTime);

        Singleton<UIWindowController>.Instance.CloseWindow("GuildWarBestShowWin", true);

        // The same fight result goes to whichever result window matches the outcome.
        if (m_OverWinBiz.Win)
        {
            Singleton<UIWindowController>.Instance.OpenWindowSync("GuildWar5V5WinWin", m_OverWinBiz);
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindowSync("GuildWar5V5FailureWin", m_OverWinBiz);
        }
    }

    private void CreateBlackDrop()
    {
        GameObject ob = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BlackDrop", false, true));
        m_BlackDropRenderer = ob.GetComponent<SpriteRenderer>();
        // Parented to the camera 3.2 units ahead and scaled 90 by 90, so it stays in view as the
        // camera moves.
        ob.transform.SetParent(OrbitFollowCameraCtrl.Instance.cam.transform);
        ob.transform.localRotation = Quaternion.identity;
        ob.transform.localPosition = new Vector3(0, 0, 3.2f);
        ob.transform.localScale = new Vector3(90, 90,1);
    }

    IEnumerator DoShowBlackDrop()
    {
        float _progress = 0;
        m_BlackDropRenderer.color = new Color(1, 1, 1, 0);
        // Alpha climbs at 2 per second to about 0.5, roughly 0.25 s, then jumps to fully opaque.
        while (_progress < 0.5f)
        {
             _progress += 2*Time.deltaTime;
            m_BlackDropRenderer.color = new Color(1, 1, 1, _progress);
            yield return null;
        }

        m_BlackDropRenderer.color = new Color(1, 1, 1, 1);

    }

    IEnumerator DoHideBlackDrop()
    {
        float _progress = 1; 
        // Alpha falls at 1 per second, so the fade-out takes about one second.
        while (_progress > 0)
        {
            _progress -= Time.deltaTime;
            m_BlackDropRenderer.color = new Color(1, 1, 1, _progress);
            yield return null;
        }
    }

    private void SetCameraReady()
    {
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(m_MvpActor.transform, false);
        OrbitFollowCameraCtrl.Instance.destDistance = m_Config.cameraStartDistance;
        OrbitFollowCameraCtrl.Instance.destCameraRotSide = m_Config.cameraStartRotSide;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = m_Config.cameraStartRotUp;
        // Start values are applied first; the end values and cameraMoveTime written next are left
        // as the destination for the camera's damped move.
        OrbitFollowCameraCtrl.Instance.Apply();

        OrbitFollowCameraCtrl.Instance.destDistance = m_Config.cameraEndDistance;
        OrbitFollowCameraCtrl.Instance.destCameraRotSide = m_Config.cameraEndRotSide;
        OrbitFollowCameraCtrl.Instance.destCameraRotUp = m_Config.cameraEndRotUp;
        OrbitFollowCameraCtrl.Instance.moveDampingDuration = m_Config.cameraMoveTime; 
    }

    private GuildWarBestShowWinBiz CalculateMVP()
    {
        GuildWarBestShowWinBiz biz = new GuildWarBestShowWinBiz();
        List<FSGvGPlayerStat> _player_stats = new List<FSGvGPlayerStat>();
        for (int i=0;i<m_OverWinBiz.FinishFightData._player_stats.Count;i++)
        {
            FSGvGPlayerStat stat = m_OverWinBiz.FinishFightData._player_stats[i];
            // Keeps only the winning side: our team's stats if we won, otherwise the other team's,
            // so the MVP always comes from the winners.
            if (m_OverWinBiz.Win)
            {
                if (stat._red_team == m_OverWinBiz.MyTeamIsRed)
                {
                    _player_stats.Add(stat);
                }
            }
            else
            {
                if (stat._red_team != m_OverWinBiz.MyTeamIsRed)
                {
                    _player_stats.Add(stat);
                }
            }
        }

        // Ranks by more kills, then fewer deaths, then more total damage: with 5 kills and 2
        // deaths against 5 kills and 1 death, the second player comes first.
        _player_stats.Sort((FSGvGPlayerStat a, FSGvGPlayerStat b) => { 
            if(a._num_kills!=b._num_kills){ 
                return a._num_kills>b._num_kills?-1:1;
            }
            if(a._num_killed!=b._num_killed){ 
                return a._num_killed<b._num_killed?-1:1;
            }
            if(a._total_hurt!=b._total_hurt){ 
                return a._total_hurt>b._total_hurt?-1:1;
            }
            return 0;
        });

        // The displayed model is the id passed to Start, not one derived from the chosen stats.
        biz.actorId = m_ActorID;
        // Expects at least one stat on the winning side, since index 0 is read.
        biz.playerName = _player_stats[0]._player_name;
        biz.killCount = _player_stats[0]._num_kills;
        biz.deathCount = _player_stats[0]._num_killed;
        biz.totalDamage = (int)_player_stats[0]._total_hurt;

        return biz;
    }

    private void CreateMVP()
    {
        RefActor actorData = RefActor.GetRefData(m_ActorID);
        GameObject ob = Singleton<ActorGoFactory>.Instance.Get(actorData);
        m_MvpActor = ob.AddMissingComponent<Actor>();
        m_MvpActor.transform.position = m_Config.position;
        m_MvpActor.transform.eulerAngles = m_Config.eulerAngles;
        m_MvpActor.Exhibition(true, actorData, ActorMatType.InGame);
        m_MvpActor.AddMissingComponent<SFXEventHelper>();
        // Gives ChangeAnimation the state name "NoneShow" and the clip name from config; DoProcess
        // later plays the "Show" state.
        m_MvpActor.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(actorData.Id, m_MvpActor.Animator, "NoneShow", m_Config.showAnimatiomClipName);
        m_MvpActor.HideLifeBar();
        m_MvpActor.Animator.enabled = true;
    }

    void OnDestroy()
    {
        m_BlackDropRenderer = null;
        if (m_MvpActor)
        {
            // The model returns to the factory under the same actor id it was fetched with.
            Singleton<ActorGoFactory>.Instance.Release(m_ActorID, m_MvpActor.gameObject);
            m_MvpActor = null;
        }
    }
}
