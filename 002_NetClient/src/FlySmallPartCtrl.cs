/*
 * Plays the flight of one resource particle from a start point to its on-screen counter. StartUp
 * resets the state and picks the target marker and the sound by m_TargetType. Update then runs
 * three stages: a slowing upward rise with random sideways drift, a timed lerp toward the marker's
 * world position, and a finish step. The finish step invokes the caller's callback, stops the
 * sound, lets the marker react and hands the object back to its FlySmallPartMgr pool, so StartUp
 * must be called again after every Require.
 */
using System;
using UnityEngine;

public class FlySmallPartCtrl : MonoBehaviour {

    public enum TargetType {
        Crystal,    //晶石
        Gold,       //金币
        Diamond,    //钻石
        Vigor,      //活力
        Energy      //AP
    }

    public enum Stage {
        Stage01,
        Stage02,
        Stage03
    }
    public TargetType m_TargetType;
    public float InitialVelocitySize;       //重力方向最大速度
    public UnityEngine.Vector2 VelocityRandomArea;       //飞行随机区域
    public float StopVelocityStage01;       //飞到第二阶段的速度值
    public float AccelerationStage02;
    public float GravityScale = 10;         //重力大小
    public float DurationStage02;
    float tempVelocity;
    UnityEngine.Vector3 randomVelocity;
    UnityEngine.Vector3 targetPos;
    UnityEngine.Vector3 startPosStage02;
    float timerStage02;
    /// <summary>
    /// Only StartUp resets this to Stage01; after recycling it is left at Stage03.
    /// </summary>
    Stage stage;
    MonoBehaviour endPos; //目标位置
    Action onEndEvent;
    /// <summary>
    /// 开始动画
    /// </summary>
    public void StartUp(UnityEngine.Vector3 _startPos, System.Action _onEndEvent = null) {
        stage = Stage.Stage01;
        transform.position = _startPos;
        onEndEvent = _onEndEvent;
        tempVelocity = InitialVelocitySize;
        float vx = -VelocityRandomArea.x;
        float vy = -VelocityRandomArea.y;
        // The y extent of the area drives the z axis. Vertical motion comes only from
        // tempVelocity.
        randomVelocity = new UnityEngine.Vector3(UnityEngine.Random.Range(-vx, vx), 0, UnityEngine.Random.Range(-vy, vy));
        timerStage02 = 0;
        switch (m_TargetType) {
            case TargetType.Crystal:
                endPos = CrystalEndPos.Instance;

                Singleton<SFXPlay>.Instance.Play(gameObject, "Resource_Crystal");
                break;
            case TargetType.Gold:
                endPos = GoldEndPos.Instance;

                Singleton<SFXPlay>.Instance.Play(gameObject, "E_Resource_Gold");
                break;
            case TargetType.Diamond:
                break;
            case TargetType.Vigor:
                endPos = VigorEndPos.Instance;

                Singleton<SFXPlay>.Instance.Play(gameObject, "Resource_Springcollection_1");
                break;
            case TargetType.Energy:
                endPos = EnergyEndPos.Instance;

                Singleton<SFXPlay>.Instance.Play(gameObject, "E_Resource_Energy");
                break;
        }
    }

    void Update() {
        switch (stage) {
            case Stage.Stage01:
                // Velocity starts at InitialVelocitySize and falls by GravityScale per second. For
                // example, a start of 20 with gravity 10 and a stop value of 5 drops below 5 after
                // about 1.5 seconds. If InitialVelocitySize is not above StopVelocityStage01, this
                // branch never runs and the part stays in Stage01.
                if (tempVelocity > StopVelocityStage01) {
                    tempVelocity -= Time.deltaTime * GravityScale;
                    transform.position += Vector3.up * tempVelocity * Time.deltaTime;
                    transform.position += randomVelocity * Time.deltaTime;

                    if (tempVelocity < StopVelocityStage01) {
                        stage = Stage.Stage02;
                        // The point reached here becomes the fixed start of the Stage02 lerp.
                        startPosStage02 = transform.position;
                    }
                }
                break;
            case Stage.Stage02:
                timerStage02 += Time.deltaTime;
                if (timerStage02 > DurationStage02) {
                    stage = Stage.Stage03;
                }
                // Clamping lets the last frame land exactly on the target (t = 1), even though the
                // stage has already been switched to Stage03.
                timerStage02 = Mathf.Clamp(timerStage02, 0, DurationStage02);
                float dis = Vector3.Distance(CameraManager.MainCityCamera.transform.position, transform.position);
                // The target is recomputed every frame by projecting the marker's UI position into
                // the world at the part's current camera distance, so it follows camera moves
                // during the flight.
                targetPos = UI3DWidgetManager.UguiToWorld(CameraManager.MainCityCamera, endPos.transform.position, dis);
                transform.position = Vector3.Lerp(startPosStage02, targetPos, timerStage02 / DurationStage02);
                break;
            case Stage.Stage03:
                // This runs on the first Update after arrival.
                if (onEndEvent != null)
                    onEndEvent();

                Singleton<SFXPlay>.Instance.Stop(gameObject);

                switch (m_TargetType) {
                    case TargetType.Crystal:
                        FlySmallPartMgr.RecycleCrystal(this);
                        var crystal = endPos as CrystalEndPos;
                        crystal.OnGet();
                        break;
                    case TargetType.Vigor:
                        var vigor= endPos as VigorEndPos;
                        vigor.OnGet();
                        FlySmallPartMgr.RecycleVigor(this);
                        break;
                    case TargetType.Gold:
                        var gold= endPos as GoldEndPos;
                        gold.OnGet();
                        FlySmallPartMgr.RecycleGold(this);
                        break;
                    case TargetType.Energy:
                        var energy = endPos as EnergyEndPos;
                        energy.OnGet();
                        FlySmallPartMgr.RecycleEnergy(this);
                        break;
                }
                break;
        }

    }

}
