/*
 * Keeps one FMOD-based audio object alive across scenes. It plays music through FMODBankManager
 * and stores music and effect volumes through LocalSave, applying them to FMOD mixer buses. Each
 * frame it moves its own transform onto the active camera, so the StudioListener it adds hears
 * from that place. ChangeFightMusic restarts the ChaneFight coroutine, which builds a fight event
 * path from ChallePath plus a track number. After every play, SetFaderLevel reapplies
 * audioMusic_Volumn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public string ChallePath;
    /// <summary>
    /// Reused buffer for the fight event path; it is emptied before each build.
    /// </summary>
    public StringBuilder FightPath = new StringBuilder();
    private FMOD.Studio.Bus musicBus;
    /// <summary>
    /// Fader level handed to FMODBankManager after each play; GetFaderLevel refreshes it from the
    /// manager.
    /// </summary>
    public float audioMusic_Volumn = 1f;
    //播放战斗音乐
    public void ChangeFightMusic(int _vale)
    {
        // Values above 1 are ignored, 1 selects track 1, and 0 or anything negative selects track
        // 0 (for example, -3 gives 0).
        if(_vale > 1)
        {
            return;
        }
        float trackIndex = _vale < 1 ? 0 : 1;
        // Stopping by name cancels a still-waiting earlier request, so only the latest track
        // starts; this only works because the coroutine is also started by name.
        StopCoroutine("ChaneFight");
        StartCoroutine("ChaneFight",trackIndex);
    }

    IEnumerator ChaneFight(float _vale)
    {
        // Track 1 is delayed two seconds whenever IsFirstFight is already true, and this coroutine
        // sets that flag after every play.
        if(_vale == 1 && Singleton<GeneralDefine>.Instance.IsFirstFight)
        {
            yield return new WaitForSeconds(2.0f);
        }
        FightPath.Remove(0,FightPath.Length);
        FightPath.Append(ChallePath);
        // A whole float is formatted without decimals, so track 1 gives ChallePath followed by
        // "1".
        FightPath.Append(_vale);
        FMODBankManager.GetInstances().PlayBank(FightPath.ToString(),true,-1);
        SetFaderLevel();
        Singleton<GeneralDefine>.Instance.IsFirstFight = true;

    }

    public float Music_Volumn{
        get
        { 
            // 0.5 is the default passed to LocalSave when no music volume has been stored.
            return LocalSave.GetFloat("Music_Volumn", 0.5f); 
        } 
        set 
        {
            LocalSave.SetFloat("Music_Volumn",value);
        }
    } 

    public float SoundEffect_Volumn 
    { 
        get 
        { 
            return LocalSave.GetFloat("SoundEffect_Volumn", 1f); 
        } 
        set 
        { 
            LocalSave.SetFloat("SoundEffect_Volumn", value); 
        } 
    } 

    protected override void Awake()
    {
        base.Awake();
        // Survives scene loads so that music and the attached listener carry across stage changes.
        DontDestroyOnLoad(this);
        //音频引擎有时候会出现找不到listener的情况
        RuntimeUtils.EnforceLibraryOrder();
        gameObject.AddComponent(typeof(StudioListener));
    }

    public void PlayMusic(string musicName, bool isStopAllMusic = true, float ParameterValue = -1f)
    {
        FMODBankManager.GetInstances().PlayBank(musicName, isStopAllMusic, ParameterValue);
        SetFaderLevel();
    }


    public void SetFaderLevel()
    {
        FMODBankManager.GetInstances().SetFaderLevel(audioMusic_Volumn);
    }

    public float GetFaderLevel()
    {
        // Copies the manager's current level into audioMusic_Volumn, so later plays reapply it.
        audioMusic_Volumn = FMODBankManager.GetInstances().GetFaderLevel();
        return audioMusic_Volumn;
    }


    public void StopMusic()
    {
        FMODBankManager.GetInstances().StopBank(string.Empty, true);
    }


    void LateUpdate()
    {
        //Stage Loading 的时候可能会显示不对
        if (Singleton<StageMgr>.Instance.IsLoading)
        {
            return;
        }

        // In the main city, the listener follows MainCityCamera only after the city intro has
        // ended and the camera is active. On other stages, it takes the orbit camera's rotation
        // and the followed target's position.
        MainStage main = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (main != null)
        {
            if (CameraManager.MainCityCamera != null && main.IsMainCityShowEnd && CameraManager.MainCityCamera.gameObject.activeInHierarchy)
            {
                transform.position = CameraManager.MainCityCamera.transform.position;
                transform.rotation = CameraManager.MainCityCamera.transform.rotation;
            }
        }
        else
        {
            if (OrbitFollowCameraCtrl.Instance != null)
            {

                gameObject.transform.rotation = OrbitFollowCameraCtrl.Instance.gameObject.transform.rotation;
                if (OrbitFollowCameraCtrl.Instance.traceTarget != null)
                {
                    gameObject.transform.position = OrbitFollowCameraCtrl.Instance.traceTarget.position;
                }
            }

        }
    }

    #region Volumn
    /// <summary>
    /// 设置音乐音量
    /// </summary>	
    public void SetMusicVolumn(float _value)
    {
        // The value is saved before the bus lookup, so InitialVolumn restores it later even if the
        // bus is not found now.
        Music_Volumn = _value;
        musicBus = RuntimeManager.GetBus("bus:/master/music");
        if (musicBus != null)
        {
            musicBus.setFaderLevel(_value);
        }
    }

    /// <summary>
    /// 设置音效音量
    /// </summary>	
    public void SetSoundEffectVolumn(float _value)
    {
        SoundEffect_Volumn = _value;
        musicBus = RuntimeManager.GetBus("bus:/master/sfx");
        // The effects volume also drives the novice vocal bus.
        Bus newbieVoice = RuntimeManager.GetBus("bus:/novice_vocal");
        if (musicBus != null)
        {
            musicBus.setFaderLevel(_value);
        }
        if(newbieVoice != null)
        {
            newbieVoice.setFaderLevel(_value);
        }
    }

    /// <summary>
    /// 获取音乐音量
    /// </summary>	
    public float GetMusicVolumn()
    {
        // Returns 0 when the bus lookup fails.
        float _value = 0;
        musicBus = RuntimeManager.GetBus("bus:/master/music");
        if (musicBus != null)
        {
            musicBus.getFaderLevel(out _value);
        }
        return _value;
    }

    /// <summary>
    /// 获取音效音量
    /// </summary>	
    public float GetSoundEffectVolumn()
    {
        float _value = 0;
        musicBus = RuntimeManager.GetBus("bus:/master/sfx");
        if (musicBus != null)
        {
            musicBus.getFaderLevel(out _value);
        }
        return _value;
    }

    /// <summary>
    /// Pushes the stored volumes (defaults 0.5 for music and 1 for effects) onto the music, effect
    /// and novice vocal buses.
    /// </summary>
    public void InitialVolumn()
    {
        SetMusicVolumn(Music_Volumn);
        SetSoundEffectVolumn(SoundEffect_Volumn);
    }
    #endregion
}
