/*
 * Plays scripted camera animations by loading clips from Resources under "Animations/" and
 * attaching them either to an orbit camera object found by name or to separate boss cameras. Each
 * orbit-camera method looks that object up again on every call. PlayCameraAnimFirstFrames freezes
 * a clip after one frame, and PlayCameraAnimGoOn resumes it. PlayBossShow and PlayBossDeathCamera
 * disable the follow camera's Camera. CameraCtrl and StopBossDeathCamera turn it back on, so the
 * follow camera stays off until the matching restore call runs.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// 镜头的移动管理
/// </summary>
public class CameraRoamMgr : Singleton<CameraRoamMgr> {
   
    /// <summary>
    /// Set by PlayBossShow and used only by CameraCtrl. Each PlayBossShow call creates a new object
    /// and overwrites this reference.
    /// </summary>
    private GameObject showcameraCtrl;
    /// <summary>
    /// Boss-death camera instance, created on first use by PlayBossDeathCamera and reused after
    /// that.
    /// </summary>
    private BossDeathCamera BossDeathCameraCrtl;
	/// <summary>
	/// Plays the camera anim.
	/// </summary>
	/// <param name="_animName">_anim name.</param>
    public void PlayCameraAnim(string  _animName)
	{

        // The object may carry its scene name, or the "(Clone)" suffix Unity gives to instantiated
        // prefabs, so both names are tried.
        string goName = "OrbitCameraCtrl";
        GameObject goTarget = GameObject.Find(goName);
        if (null == goTarget)
        {
            goName = "OrbitCameraCtrl(Clone)";
            goTarget = GameObject.Find(goName);
        }
        if (null == goTarget)
        {
            CatDebugger.LogError("current scene no OrbitCameraCtrl exist");
            return;
        }
        // Added before the clip is loaded so that the missing-clip branch can still call
        // OnRoamAnimEnd on it.
        CameraRoamEventRec cameraRoamEvents = goTarget.AddMissingComponent<CameraRoamEventRec>();
        //将动画挂载到该对象上
        Animation anim = goTarget.AddMissingComponent<Animation>();
        AnimationClip _Clip = Resources.Load(String.Format("Animations/{0}", _animName)) as AnimationClip;
        if (null == _Clip){
            CatDebugger.LogWarning(String.Format("no found animation clip name is -> {0}", _animName));
            cameraRoamEvents.OnRoamAnimEnd();
            return;
        }
        // Repeated calls reuse the same Animation component, so the clip is registered under the
        // requested name only once.
        if (null == anim.GetClip(_animName))
        {
            anim.AddClip(_Clip, _animName);
        }
        // When ShowRoam is off, the clip is registered but not played, and OnRoamAnimEnd is not
        // called here.
        if (DebugFunction.ShowRoam){
            anim.Play(_animName);
        }

	}


    //第一帧进场动画
    public void PlayCameraAnimFirstFrames(String _animName)
    {
        // Started through the CoDelegator instance so that the one-frame wait in the coroutine can
        // run.
        SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(Co_PlayCameraAnimFirstFrames(_animName));
    }

    IEnumerator Co_PlayCameraAnimFirstFrames(String _animName)
    {
        string goName = "OrbitCameraCtrl";
        GameObject goTarget = GameObject.Find(goName);
        if (null == goTarget)
        {
            goName = "OrbitCameraCtrl(Clone)";
            goTarget = GameObject.Find(goName);
        }
        if (null == goTarget)
        {
            CatDebugger.LogError("current scene no OrbitCameraCtrl exist");
            yield break;
        }
        CameraRoamEventRec cameraRoamEvents = goTarget.AddMissingComponent<CameraRoamEventRec>();
        //将动画挂载到该对象上
        Animation anim = goTarget.AddMissingComponent<Animation>();
        AnimationClip _Clip = Resources.Load(String.Format("Animations/{0}", _animName)) as AnimationClip;
        if (null == _Clip)
        {
            CatDebugger.LogWarning(String.Format("no found animation clip name is -> {0}", _animName));
            cameraRoamEvents.OnRoamAnimEnd();
            yield break;
        }
        if (null == anim.GetClip(_animName))
        {
            anim.AddClip(_Clip, _animName);
        }
        if (DebugFunction.ShowRoam)
        {
            anim.Play(_animName);
            // Waits one frame so the clip's first frame is applied before speed 0 holds it there.
            // PlayCameraAnimGoOn later sets the speed back to 1.
            yield return null;
            anim[_animName].speed = 0f;
        }
    }

    //指定动画继续播放
    public void PlayCameraAnimGoOn(String _animName)
    {
        string goName = "OrbitCameraCtrl";
        GameObject goTarget = GameObject.Find(goName);
        if (null == goTarget)
        {
            goName = "OrbitCameraCtrl(Clone)";
            goTarget = GameObject.Find(goName);
        }
        if (null == goTarget)
        {
            CatDebugger.LogError("current scene no OrbitCameraCtrl exist");
            return;
        }
        //将动画挂载到该对象上
        Animation anim = goTarget.AddMissingComponent<Animation>();
        // Resumes only a clip already registered on this object, such as one frozen by
        // PlayCameraAnimFirstFrames. Otherwise nothing happens.
        if (anim.GetClip(_animName) != null)
        {
            anim[_animName].speed = 1;
        }
    }

    /// <summary>
    /// Returns the clip length in seconds for timing the restore. If the clip is missing it returns
    /// 0, leaving the follow camera disabled and the new camera object in place.
    /// </summary>
    public float PlayBossShow(string _animName)
    {
        //停掉主角镜头
        OrbitFollowCameraCtrl.Instance.cam.enabled = false;
        //创建boss对战用的镜头动画
        showcameraCtrl = new GameObject();
        showcameraCtrl.AddMissingComponent<Camera>();
        showcameraCtrl.AddMissingComponent<BossshowCam>();
        //将动画挂载到该对象上
        Animation anim = showcameraCtrl.AddMissingComponent<Animation>();
        AnimationClip _Clip = Resources.Load(String.Format("Animations/{0}", _animName)) as AnimationClip;
        if (null == _Clip)
        {
            CatDebugger.LogWarning(String.Format("no found animation clip name is -> {0}", _animName));
            
            return 0;
        }
        if (null == anim.GetClip(_animName))
        {
            anim.AddClip(_Clip, _animName);
        }
        anim.Play(_animName);
        return _Clip.length;
    }

    //恢复镜头
    public void CameraCtrl()
    {
        // Acts only after PlayBossShow has run. It deactivates the show camera rather than
        // destroying it.
        if (showcameraCtrl != null)
        {
            showcameraCtrl.SetActive(false);
            OrbitFollowCameraCtrl.Instance.cam.enabled = true;
        }

    }

    public float PlayBossDeathCamera(string _animName,Transform _parent)
    {
        // The prefab is instantiated once. Later calls only move and reactivate the cached
        // instance.
        if (null == BossDeathCameraCrtl)
        {
            string path = "Camera/TeamSkillCameraAnimation/BossDeathCamera";
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
            if (go)
            {
                BossDeathCameraCrtl = go.GetComponent<BossDeathCamera>();
                BossDeathCameraCrtl.gameObject.SetActive(false);    
            }
        }
        OrbitFollowCameraCtrl.Instance.cam.enabled = false;
        BossDeathCameraCrtl.gameObject.SetActive(true);
        // Copies the world pose of _parent and resets the scale to one.
        BossDeathCameraCrtl.transform.position = _parent.position;
        BossDeathCameraCrtl.transform.rotation = _parent.rotation;
        BossDeathCameraCrtl.transform.localScale = Vector3.one;

        BossDeathCameraCrtl.cam.enabled = true;
        BossDeathCameraCrtl.gameObject.SetActive(true);
        return BossDeathCameraCrtl.PlayBossDeathCamera(_animName);
    }

    public void StopBossDeathCamera()
    {
        if (null != BossDeathCameraCrtl)
        {
            BossDeathCameraCrtl.gameObject.SetActive(false);
            OrbitFollowCameraCtrl.Instance.cam.enabled = true;
        }
    }

	/// <summary>
	/// Stops every clip on the orbit camera's Animation component, including a clip frozen on its
	/// first frame.
	/// </summary>
	public void StopCameraAnim()
	{
		string goName = "OrbitCameraCtrl";
		GameObject goTarget = GameObject.Find(goName);
		if (null == goTarget)
		{
			goName = "OrbitCameraCtrl(Clone)";
			goTarget = GameObject.Find(goName);
		}
		if (null == goTarget)
		{
			CatDebugger.LogError("current scene no OrbitCameraCtrl exist");
			return ;
		}
		//将动画挂载到该对象上
		Animation anim = goTarget.AddMissingComponent<Animation>();
		if (anim != null) {
			anim.Stop();
		}
	}
}
