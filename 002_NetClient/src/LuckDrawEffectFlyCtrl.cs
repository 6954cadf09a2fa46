/*
 * Moves a pooled draw-result effect in a straight line from its current position to a world point
 * derived from a UI position, with an SFXPlay effect attached for the flight. StartUp must be
 * called first to set the path, duration and completion callback. Update then interpolates over
 * Duration, and on the frame after the end it runs the callback once, stops the effect and returns
 * the object to LuckDrawEffectFlyCtrlMgr's pool.
 */
using UnityEngine;

public class LuckDrawEffectFlyCtrl : MonoBehaviour
{
    public enum Stage
    {
        StageFly,
        StageEnd
    }

    private LuckDrawEffectFlyCtrl.Stage stage;
    private float timer;
    private Vector3 startPos;
    private Vector3 endPos;
    private System.Action callBack;
    /// <summary>
    /// Overwritten in StartUp by the LuckDrawResultItemShowInterval config value.
    /// </summary>
    public float Duration = 1f;

    public void StartUp(LuckDrawType _type, Vector3 _targetPos, System.Action _callBack)
    {
        Duration = RefGeneral.GetFloatValue("LuckDrawResultItemShowInterval");
        this.stage = LuckDrawEffectFlyCtrl.Stage.StageFly;
        this.startPos = base.transform.position;
        // The UI point is projected at the camera's distance to the draw state machine, so the
        // flight ends at that depth in front of the camera.
        var distance = Vector3.Distance(CameraManager.MainCityCamera.transform.position, LuckDrawStateMachine.Instance.transform.position);
        this.endPos = UI3DWidgetManager.UguiToWorld(CameraManager.MainCityCamera, _targetPos, distance);
        this.timer = 0f;
        // Only gold and diamond start an SFXPlay effect; other types fly without one.
        switch (_type)
        {
            case LuckDrawType.gold:
                Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_Chouka_Qiu_1", 1f, true, false);
                break;
            case LuckDrawType.diamond:
                Singleton<SFXPlay>.Instance.Play(this.gameObject, "E_Chouka_Qiu_2", 1f, true, false);
                break;
        }
        this.callBack = _callBack;
    }

    private void Update()
    {
        switch (this.stage)
        {
            case LuckDrawEffectFlyCtrl.Stage.StageFly:
                {
                    if (this.timer < this.Duration)
                    {
                        this.timer += Time.deltaTime;
                        if (this.timer > this.Duration)
                        {
                            this.stage = LuckDrawEffectFlyCtrl.Stage.StageEnd;
                        }
                        var target_position = this.endPos;
                        // Clamped so the frame that overshoots Duration lands exactly on endPos.
                        float lerp_factor = Mathf.Clamp01(this.timer / this.Duration);
                        this.transform.position = Vector3.Lerp(this.startPos, target_position, lerp_factor);
                    }
                    break;
                }
            case LuckDrawEffectFlyCtrl.Stage.StageEnd:
                {
                    // Runs the callback at most once, then stops the effect and recycles; a reused
                    // instance depends on StartUp resetting stage and timer.
                    if (this.callBack != null)
                    {
                        this.callBack();
                        this.callBack = null;
                    }
                    Singleton<SFXPlay>.Instance.Stop(this.gameObject);
                    LuckDrawEffectFlyCtrlMgr.Recyle(this);
                    break;
                }
        }
    }
}
