/*
 * Drives a tornado that travels from an origin to a target over a set duration, catches the main
 * hero if it comes within range, and carries the hero around its center. Awake builds a hidden
 * tornado with a rotating child pivot and a follow point hung from it, and Init loads the data and
 * places it. Update then cycles: move and capture during the duration, release and hide at the
 * end, wait delayTime, and start again.
 */
using UnityEngine;

public class Tornado : MonoBehaviour {
    GameObject Go_Tornado = null;
    GameObject Go_RotationPoint = null;
    GameObject Go_FollowPoint = null;

    bool isInit = false;
    TornadoData data = null;
    
    //计时
    float time = 0f;
    //控制人
    Actor actor = null;
    //延迟
    bool isDelay = false;
    //控制时间
    float controlTime = 0f;
    //控制保护时间
    float protectTime = 0f;
    //与旋风距离
    float distance = 0;
    //保护时间标记
    bool isProtect = true;

    void Awake()
    {
        //初始化龙卷风
        Go_Tornado = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Scene_Longjuanfeng"));
        Go_Tornado.SetActive(false);

        //添加旋转中心点
        Go_RotationPoint = new GameObject();
        Go_RotationPoint.transform.SetParent(Go_Tornado.transform);
        Go_RotationPoint.transform.position = Go_Tornado.transform.position;

        //添加追踪点
        Go_FollowPoint = new GameObject();
        // Parented to the rotating pivot, so spinning the pivot swings this point in a circle
        // around the tornado.
        Go_FollowPoint.transform.SetParent(Go_RotationPoint.transform);
    }

    public void Init(int _id)
    {
        isInit = true;
        data = TornadoData.GetRefData(_id);
        Go_Tornado.SetActive(true);
        Go_Tornado.transform.position = data.OriginPos;
        Go_Tornado.transform.localScale = data.Scale;
        // Starts the follow point one radius out along world X from the center.
        Go_FollowPoint.transform.position = new Vector3(Go_Tornado.transform.position.x + data.radius, Go_Tornado.transform.position.y, Go_Tornado.transform.position.z);
    }
	
	// Update is called once per frame
	void Update () {
	    if (!isInit)
        {
            return;
        }

        if (isDelay)
        {
            time += Time.deltaTime;
            // The tornado stays hidden for delayTime seconds between passes; time is reset so the
            // next pass starts from zero.
            if (time > data.delayTime)
            {
                time = 0f;
                isDelay = false;

                Go_Tornado.SetActive(true);
            }
            return;
        }

        //计时
        time += Time.deltaTime;

        // Position moves by the elapsed fraction of duration: with duration 8, at time 2 the
        // tornado is a quarter of the way to TargetPos. The pivot turns once per second around Y.
        if (time < data.duration)
        {
            //计算坐标
            Go_Tornado.transform.position = Vector3.Lerp(data.OriginPos, data.TargetPos, time / data.duration);

            //计算旋转
            Go_RotationPoint.transform.eulerAngles = new Vector3(0, time * 360f, 0);

            //有控制人
            if (actor != null)
            {
                //计算位置
                actor.Position = Go_FollowPoint.transform.position;

                // Set every frame while an actor is held and cleared on each release.
                Singleton<StageMgr>.Instance.Stage.InShowTime.Value = true;
                //控制时间完成
                controlTime += Time.deltaTime;
                if (controlTime > data.controlTime)
                {
                    // The camera is handed back to the actor only if it is still tracing the
                    // tornado, so a target set elsewhere is not overridden.
                    if (OrbitFollowCameraCtrl.Instance.traceTarget == Go_Tornado.transform)
                        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor.transform, false);

                    actor.AI.IsDaze = false;
                    actor.isCtrlByTornado = false;
                    actor = null;

                    Singleton<StageMgr>.Instance.Stage.InShowTime.Value = false;

                    //控制时间
                    controlTime = 0f;

                    isProtect = true;
                }
            }
            //无控制人
            else
            {
                //保护
                if (isProtect)
                {
                    // At the first pass and after each release, capture is blocked for one second
                    // so a freed hero is not grabbed again at once.
                    protectTime += Time.deltaTime;
                    if (protectTime > 1f)
                    {
                        isProtect = false;
                        protectTime = 0f;
                    }
                    return;
                }

                Actor testActor = Singleton<PlayerMgr>.Instance.GetMainHero();
                if (testActor != null)
                {
                    //不在控制中
                    if (!testActor.isCtrlByTornado)
                    {
                        // Distance is measured on the XZ plane only, so height differences do not
                        // matter.
                        distance = Vector2.Distance(new Vector2(testActor.Position.x, testActor.Position.z), new Vector2(Go_Tornado.transform.position.x, Go_Tornado.transform.position.z));
                        //进入范围
                        if (distance < data.radius)
                        {
                            actor = testActor;
                            actor.isCtrlByTornado = true;
                            actor.AI.IsDaze = true;

                            // Moving the follow point to the hero's X and Z keeps the hero's
                            // current offset, which the pivot then swings around the center.
                            Go_FollowPoint.transform.position = new Vector3(actor.Position.x, Go_FollowPoint.transform.position.y, actor.Position.z);
                            // Stun lasts the shorter of the remaining pass time and controlTime,
                            // in milliseconds: with duration 10, time 7 and controlTime 5, that is
                            // min(3, 5) = 3 s, or 3000 ms.
                            actor.UnderControlMgr.AddUnderControl(UnderControl.Stun, Mathf.Min(data.duration - time, data.controlTime) * 1000f);

                            OrbitFollowCameraCtrl.Instance.SetTraceTarget(Go_Tornado.transform, false);
                        }
                    }
                }
            }
        }
        else
        {
            //时间归零，还保留控制中，则归零结束控制
            if (actor != null)
            {
                if (OrbitFollowCameraCtrl.Instance.traceTarget == Go_Tornado.transform)
                        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actor.transform, false);

                //取消AI
                actor.AI.IsDaze = false;
                actor.isCtrlByTornado = false;
                actor = null;

                Singleton<StageMgr>.Instance.Stage.InShowTime.Value = false;

                //控制时间
                controlTime = 0f;

                isProtect = true;
            }

            //设置延迟
            isDelay = true;
            //隐藏龙卷风
            Go_Tornado.transform.position = data.OriginPos;
            // After any held hero is released, the tornado returns to its origin, hides and waits
            // out the delay.
            Go_Tornado.SetActive(false);
            time = 0f;
        }
	}
}
