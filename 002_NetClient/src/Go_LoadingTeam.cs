/*
 * Shows one team on the PvE loading screen: a name, up to two hero icons, a 3D character whose
 * loading material is picked by the captain's model id, and an animated percentage. The owning
 * window calls Initinfo once and Slidervale whenever progress changes. Each Slidervale call
 * restarts a half-second count from the last target to the new one.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 读条中队伍信息
/// </summary>
public class Go_LoadingTeam : MonoBehaviour
{
    private class SliderData
    {
        public int from;
        public int to;
        public SliderData(int _from, int _to)
        {
            from = _from;
            to = _to;
        }
    }
    private const int TeamNum = 2;
    private Text txtPlayName;
    private Text txtLoadingPercent;
    private int progress;
    private GameObject goHeroCharacter;
    /// <summary>
    /// Filled in Awake from Go_player_0 and Go_player_1. Both children must exist, or Find returns
    /// null and the access throws.
    /// </summary>
    private List<GameObject> _Player = new List<GameObject>();

    private void Awake()
    {
        txtPlayName = UGUITool.GetChildControl<Text>(gameObject, "Txt_PlayName");
        txtLoadingPercent = UGUITool.GetChildControl<Text>(gameObject, "Txt_Progress bar");
        goHeroCharacter = transform.Find("Go_HeroCharacter").gameObject;
        for (int i = 0; i < TeamNum; i++)
        {
            string path = "Go_player_" + i;
            GameObject go = transform.Find(path).gameObject;
            _Player.Add(go);
        }
    }

    public void Initinfo(bool _ismy, NetPlayerInfo _Teaminfo = null)
    {
        int captainid = 0;
        if (_ismy)
        {
            txtPlayName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;
            var atkTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Duelist, EDungeonTeamType.Attacker));
            captainid = atkTeamBiz.CaptainId;
            for (int i = 0; i < TeamNum; i++)
            {
                // Slot i shows list entry i+1, so entry 0 never gets a slot. With three or more
                // heroes both slots show; with one hero neither does.
                if (i < atkTeamBiz.HeroList.Count - 1)
                {
                    _Player[i].GetComponent<Img_HeroIconControl>().InitLoadPve(atkTeamBiz.HeroList[i + 1]);
                    _Player[i].SetActive(true);
                }
                else
                {
                    _Player[i].SetActive(false);
                }
            }
        }
        else
        {
            txtPlayName.text = _Teaminfo.Name;
            // For the other team, the first hero id is taken as captain and drives the character
            // material.
            captainid = _Teaminfo.HeroIds[0];
            for (int i = 0; i < TeamNum; i++)
            {
                if (i < _Teaminfo.HeroIds.Count - 1)
                {
                    _Player[i].GetComponent<Img_HeroIconControl>().InitTeamInfo(_Teaminfo.HeroIds[i + 1]);
                    _Player[i].SetActive(true);
                }
                else
                {
                    _Player[i].SetActive(false);
                }
            }
        }
        RefActor actorRef = RefActor.GetRefData(captainid);
        string material = "Loading_Character_" + actorRef.ModelId.ToString();
        MeshRenderer mesh = goHeroCharacter.GetComponent<MeshRenderer>();
        mesh.material = Singleton<LocalAssetMgr>.Instance.Load_LoadScenesMaterial(material);
    }

    public void Slidervale(int _vale)
    {
        // StopCoroutine with a string stops only coroutines that were started with the same
        // string, which is why both calls use the name.
        StopCoroutine("Co_ChangeSlider");
        SliderData sd = new SliderData(progress, _vale);
        StartCoroutine("Co_ChangeSlider", sd);
        progress = _vale;
    }

    private IEnumerator Co_ChangeSlider(SliderData _data)
    {
        float time = 0.5f;

        while (time > 0.0f)
        {
            time -= Time.deltaTime;
            // t runs from 1 down to 0, so the text moves from the from value to the to value. For
            // example, with from 40, to 80 and a quarter second left, Lerp(80, 40, 0.5) gives 60.
            // Mathf.Lerp clamps t, so a final negative time yields exactly the to value.
            int time_vale = (int)Mathf.Lerp(_data.to, _data.from, time / 0.5f);
            if (time_vale >= 100)
            {
                time_vale = 100;
                /* 完成读条，开始战斗 */
                WinMsg.SendMsg(WinMsgType.LoadingForPveWinClosed);
            }
            txtLoadingPercent.text = string.Format("{0}%", time_vale);
            yield return null;
        }
    }
}
