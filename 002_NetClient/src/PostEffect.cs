/*
 * Drives short gameplay camera and time effects: time slow, radial blur, camera shake, zoom and
 * watching a target. Each public DO_ method packs its arguments into a small data object, stops
 * any running instance of that effect, and starts a coroutine. Most coroutines start by method
 * name, so the matching Stop call can end them by the same name. Time slow writes
 * CatGame.CurrentTimeScale and ends at CatGame.CachedTimeScale. Zoom and watch share
 * backupDistance, the orbit camera distance before the change, which a stop or a new watch writes
 * back when it is positive. Camera components are looked up again on every access.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = CatDebugger;
using Object = UnityEngine.Object;

// 後製效果控制
public class PostEffect : SingletonMonoBehaviour<PostEffect>
{
    // 鏡頭震動效果
    public AnimationClip[] cameraShakeClip;
    /// <summary>
    /// Uses the orbit camera's blur while that camera is enabled, otherwise the team skill
    /// manager's blur during a team skill cast, else null; it is resolved on every get, so two
    /// reads can differ.
    /// </summary>
    private CC_RadialBlur RadialBlur
    {
        get
        {
            if (OrbitFollowCameraCtrl.Instance != null && OrbitFollowCameraCtrl.Instance.cam.enabled)
                return OrbitFollowCameraCtrl.Instance.radialBlur;

            if (TeamSkillManager.Instance.IsTeamSkillCasting)
                return TeamSkillManager.Instance.radialBlur;

            return null;
        }
    }

    /// <summary>
    /// With the four-argument constructor, duration, duration2 and duration3 are rising time marks
    /// from the coroutine's start. The two-argument constructor leaves the last two at zero, which
    /// selects the single-ramp mode in CO_TimeSlow.
    /// </summary>
    private class TimeSlowData
    {
        public float duration;

        public float amount;

        public float duration2;

        public float duration3;

        public TimeSlowData(float _duration, float _duration2, float _duration3, float _amount)
        {
            duration = _duration;
            amount = _amount;
            duration2 = _duration2;
            duration3 = _duration3;
        }

        public TimeSlowData(float _duration, float _amount)
        {
            duration = _duration;
            amount = _amount;
        }
    }

    /// <summary>
    /// Amount is the requested peak blur, and duration is the fade time from the peak down to zero.
    /// </summary>
    private class RadialBlurData
    {
        public float duration;

        public float amount;

        public RadialBlurData(float _duration, float _amount)
        {
            duration = _duration;
            amount = _amount;
        }
    }

    /// <summary>
    /// Distance is added to the camera's destination distance, distance / speed sets the damping
    /// time, and duration is how long the change is held.
    /// </summary>
    private class CameraZoomData
    {
        public float speed;

        public float distance;

        public float duration;

        public CameraZoomData(float _speed, float _distance, float _duration)
        {
            speed = _speed;
            distance = _distance;
            duration = _duration;
        }
    }

    /// <summary>
    /// KeepDistance is added to the camera distance for the watch; LookFollow is passed to
    /// SetTraceTarget.
    /// </summary>
    private class CameraWathData
    {
        public Transform Target;
        public float Duraton;
        public bool LookFollow;
        public float KeepDistance;

        public CameraWathData(Transform tf, float duration, bool lookfollow, float keepDistance)
        {
            Target = tf;
            
            Duraton = duration;
            
            LookFollow = lookfollow;

            KeepDistance = keepDistance;

        }
    }

    // 動畫元件(鏡頭)
    public Animation ShakeAnimation
    {
        // Null whenever the orbit camera is missing or disabled, so shakes are skipped then.
        get
        {
            if (OrbitFollowCameraCtrl.Instance != null && OrbitFollowCameraCtrl.Instance.cam.enabled)
                return OrbitFollowCameraCtrl.Instance.shakeAnimation;

            return null;
        }
    }

    /// <summary>
    /// Becomes true one frame after a zoom begins and false when the zoom ends or is stopped.
    /// </summary>
    [System.NonSerialized] public bool CameraZooming = false;
    /// <summary>
    /// Camera distance saved by a zoom or watch; -1 means nothing to restore, so only positive
    /// values are written back.
    /// </summary>
    private float backupDistance = -1;

    private void Start()
    {
        // The blur stays off until CO_RadialBlur enables it for a fade.
        if (RadialBlur)
            RadialBlur.enabled = false;
    }

    private void OnDisable()
    {
        // Stops every effect, so the time scale, blur and saved camera distance are reset when
        // this component is disabled.
        StopTimeSlow();

        StopRadialBlur();

        StopCameraShake();

        StopCameraZoom();
    }

    public void DO_TimeSlow(float _duration, float _amount)
    {
        // No slow after the stage's last-hit end or in online play.
        if ((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null &&
             Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd) ||
            Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            return;

        var _data = new TimeSlowData(_duration, _amount);

        // Stopping first resets the time scale to the cached value, so a new slow never stacks on
        // a running one.
        StopTimeSlow();

        // Started by name so that StopTimeSlow can stop it with the same string.
        StartCoroutine("CO_TimeSlow", _data);
    }

    public void DO_TimeSlow(float _duration, float _amount, float _duration2, float _duration3)
    {
        if ((Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null &&
             Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd) ||
            Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            return;

        var _data = new TimeSlowData(_duration, _duration2, _duration3, _amount);
        StopTimeSlow();

        StartCoroutine("CO_TimeSlow", _data);
    }

    public void StopTimeSlow()
    {
        StopCoroutine("CO_TimeSlow");

        // Resets the scale even when no slow is running.
        CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
    }


    public void DO_RadialBlur(float _duration, float _amount)
    {
        // Blur is skipped at low quality and after the last hit.
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.Low)
            return;
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null &&
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isLastHitEnd)
            return;

        var _data = new RadialBlurData(_duration, _amount);

        // A new blur replaces the running fade; the coroutine then keeps whichever is larger, the
        // new amount or the current amount.
        StopCoroutine("CO_RadialBlur");
        StartCoroutine("CO_RadialBlur", _data);
    }

    public void StopRadialBlur()
    {
        if (RadialBlur == null)
            return;

        StopCoroutine("CO_RadialBlur");
        RadialBlur.amount = 0.0f;

        RadialBlur.enabled = false;
    }

    public void DO_CameraShake(string _clipName)
    {
        // Stopping first lets a new clip cut off the current shake.
        StopCameraShake();
        StartCoroutine(CO_CameraShake(_clipName));
    }

    public void StopCameraShake()
    {
        if (ShakeAnimation != null)
            ShakeAnimation.Stop();
    }

    public void DO_CameraZoom(float _speed, float _distance, float _duration)
    {
        var _data = new CameraZoomData(_speed, _distance, _duration);

        StopCameraZoom();

        StartCoroutine("CO_CameraZoom", _data);
    }

    public void DO_CameraWatch(Transform _tf, float _duration, bool _follow, float keepDistance)
    {
        if (SingletonMonoBehaviour<PostEffect>.Instance)
        {
            if (OrbitFollowCameraCtrl.Instance == null)
                return;
            var _data = new CameraWathData(_tf, _duration, _follow, keepDistance);

            StopCoroutine("CO_CameraWatch");

            // A distance saved by a zoom or an earlier watch is written back before the new watch
            // reads destDistance as its base, so KeepDistance values do not pile up.
            if (backupDistance > 0)
                OrbitFollowCameraCtrl.Instance.destDistance = backupDistance;
            StartCoroutine("CO_CameraWatch", _data);
        }
    }

    public void StopCameraZoom()
    {
        if (OrbitFollowCameraCtrl.Instance == null)
            return;

        StopCoroutine("CO_CameraZoom");
        // Writes back any distance a zoom or watch saved.
        if (backupDistance > 0)
            OrbitFollowCameraCtrl.Instance.destDistance = backupDistance;
        CameraZooming = false;
    }

    // 慢速功能
    private IEnumerator CO_TimeSlow(TimeSlowData _data)
    {
        var duration = _data.duration;

        var amount = _data.amount;

        var duration2 = _data.duration2;

        var duration3 = _data.duration3;

        // Three-phase mode when both later marks are positive: ramp toward amount until duration,
        // hold at amount until duration2, then ramp back until duration3. Otherwise it uses a
        // single ramp back from amount.
        if (duration2 > 0f && duration3 > 0f)
        {
            // Durations under 0.00001 do nothing, which also keeps the divisions below from
            // dividing by zero.
            if (duration >= 0.00001f)
            {
                amount = Mathf.Clamp01(amount);

                // Example: cached scale 1, amount 0.2, marks 0.4, 1.0 and 1.5 give accel1 = 0.8 /
                // 0.4 = 2 per second and accel2 = 0.8 / (1.5 - 1.0) = 1.6 per second.
                var accel1 = Mathf.Abs(amount - CatGame.CachedTimeScale) / duration;

                var accel2 = Mathf.Abs(amount - CatGame.CachedTimeScale) / (duration3 - duration2);

                var increment = 0f;

                if (amount < CatGame.CachedTimeScale)
                {
                    while (increment < duration)
                    {
                        increment += Time.deltaTime;

                        // The scale is clamped to 0.1..1 while ramping, so amounts under 0.1 show
                        // only in the hold phase.
                        CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale - accel1 * Time.deltaTime, 0.1f,
                            1);

                        yield return null;
                    }


                    // Each loop continues from the increment the previous loop left, so the marks
                    // are counted from the coroutine's start.
                    while (increment < duration2 && increment > duration)
                    {
                        increment += Time.deltaTime;

                        CatGame.CurrentTimeScale = amount;

                        yield return null;
                    }

                    while (increment < duration3 && increment > duration2)
                    {
                        increment += Time.deltaTime;

                        CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale + accel2 * Time.deltaTime, 0.1f, 1);

                        yield return null;
                    }
                }
                else
                {
                    while (increment < duration)
                    {
                        increment += Time.deltaTime;

                        CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale + accel1 * Time.deltaTime, 0.1f, 1);

                        yield return null;
                    }

                    while (increment < duration2 && increment > duration)
                    {
                        increment += Time.deltaTime;

                        CatGame.CurrentTimeScale = amount;

                        yield return null;
                    }

                    while (increment < duration3 && increment > duration2)
                    {
                        increment += Time.deltaTime;

                        CatGame.CurrentTimeScale = Mathf.Clamp(CatGame.CurrentTimeScale - accel2 * Time.deltaTime, 0.1f, 1);

                        yield return null;
                    }
                }

                // Ends on exactly the cached scale, whatever value the ramps reached.
                CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
            }
        }
        else
        {
            if (duration >= 0.00001f)
            {
                amount = Mathf.Clamp01(amount);

                // Jumps at once to amount if it is lower than the current scale; otherwise it
                // keeps the current scale and ramps down toward the cached one.
                CatGame.CurrentTimeScale = amount < CatGame.CurrentTimeScale ? amount : CatGame.CurrentTimeScale;

                // Example: cached 1, amount 0.5 and duration 0.25 give accel = 0.5 / 0.25 = 2 per
                // second, so the scale climbs back to 1 in about 0.25 s.
                var accel = Mathf.Abs(CatGame.CurrentTimeScale - CatGame.CachedTimeScale) / duration;


                if (CatGame.CurrentTimeScale < CatGame.CachedTimeScale)
                    while (CatGame.CurrentTimeScale < CatGame.CachedTimeScale)
                    {
                        CatGame.CurrentTimeScale =
                            Mathf.Clamp(CatGame.CurrentTimeScale + accel * Time.deltaTime, 0.1f, 1);

                        yield return null;
                    }
                else
                    while (CatGame.CurrentTimeScale > CatGame.CachedTimeScale)
                    {
                        CatGame.CurrentTimeScale =
                            Mathf.Clamp(CatGame.CurrentTimeScale - accel * Time.deltaTime, 0.1f, 1);

                        yield return null;
                    }

                CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
            }
        }
    }

    // 後座力效果
    private IEnumerator CO_RadialBlur(RadialBlurData _data)
    {
        var duration = _data.duration;

        var amount = _data.amount;

        // Durations under 0.00001 skip the blur and its division.
        if (duration >= 0.00001f)
        {
            var blur = RadialBlur;
            if (blur == null)
            {
                Debug.LogWarning("radialBlur component no exist!");
                yield break;
            }

            blur.enabled = true;

            amount = Mathf.Clamp01(amount);

            // Keeps the stronger of the new and current blur, then fades it linearly: a peak of
            // 0.6 over 0.3 s falls 2 per second.
            blur.amount = amount > blur.amount ? amount : blur.amount;

            var accel = blur.amount / duration;

            // The null checks stop the fade cleanly if the blur component is destroyed meanwhile.
            while (blur != null && blur.amount > 0.00001f)
            {
                blur.amount -= accel * Time.deltaTime;
                yield return null;
            }

            if (blur == null)
                yield break;

            blur.amount = 0;

            blur.enabled = false;
        }
    }

    // 鏡頭震動效果
    private IEnumerator CO_CameraShake(string _cameraShakeClipName)
    {
        if (ShakeAnimation == null)
        {
            Debug.LogWarning("Animation compoent no exist!");
            yield break;
        }

        var _clipName = _cameraShakeClipName;

        // An empty name plays nothing. Otherwise the first clip in cameraShakeClip with that name
        // is added to the animation under that name and restarted, and the coroutine then ends.
        if (_clipName != string.Empty)
        {
            for (var i = 0; i < cameraShakeClip.Length; ++i)
                if (cameraShakeClip[i].name.Equals(_clipName))
                {
                    ShakeAnimation.AddClip(cameraShakeClip[i], _clipName);

                    if (ShakeAnimation.IsPlaying(_clipName))
                        ShakeAnimation.Stop(_clipName);

                    ShakeAnimation.Play(_clipName);
                    break;
                }
        }
    }

    // 鏡頭拉近拉遠
    private IEnumerator CO_CameraZoom(CameraZoomData _data)
    {
        var speed = _data.speed;

        var distance = _data.distance;

        var duration = _data.duration;

        // A speed under 0.00001 skips the zoom.
        if (speed >= 0.00001f)
        {
            // Example: distance 3 at speed 6 gives a 0.5 s damping time; a negative distance gives
            // a negative time, hence the Abs.
            var tempDuration = distance / speed;

            var savedDistance = OrbitFollowCameraCtrl.Instance.destDistance;
            // Recorded so that StopCameraZoom or a new watch can restore the distance if this
            // coroutine is stopped early.
            backupDistance = savedDistance;

            OrbitFollowCameraCtrl.Instance.zoomDampingDuration = Mathf.Abs(tempDuration);

            OrbitFollowCameraCtrl.Instance.destDistance += distance;
            yield return null;

            CameraZooming = true;

            yield return new WaitForSeconds(duration);

            // Restores the local saved value, not backupDistance, which a watch may have replaced
            // meanwhile.
            OrbitFollowCameraCtrl.Instance.destDistance = savedDistance;
            backupDistance = -1;
            CameraZooming = false;
        }
    }

    // 鏡頭看向
    private IEnumerator CO_CameraWatch(CameraWathData data)
    {
        // Traces the target, adds KeepDistance for the hold, then restores the saved distance and
        // hands the camera back to the main hero without look-follow.
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(data.Target, data.LookFollow);
        OrbitFollowCameraCtrl.Instance.Apply();
        backupDistance = OrbitFollowCameraCtrl.Instance.destDistance;
        OrbitFollowCameraCtrl.Instance.destDistance += data.KeepDistance;
        yield return new WaitForSeconds(data.Duraton);
        OrbitFollowCameraCtrl.Instance.destDistance = backupDistance;
        backupDistance = -1;
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(Singleton<PlayerMgr>.Instance.GetMainHero().transform, false);
        OrbitFollowCameraCtrl.Instance.Apply();
    }
}
