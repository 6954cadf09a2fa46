/*
 * Animates one energy pickup as three staggered sprites flying on a curved path from a start point
 * to a rage or team energy target, then credits the energy. Begin stores the start point and curve
 * strength. Papare picks the target, a random delay and scale, and works out the flight geometry.
 * Three coroutines then move one sprite each through MoveUpdate, and the third one's end calls
 * EndProcess, which grants the stored points, hides the object and fires the end callback once.
 * When no target exists the flight is skipped and EndProcess runs at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonEnergyBall : MonoBehaviour
{
    public enum EnergyType
    {
        Rage = 0,
        Team = 1,
    }

    public enum Step
    {
        None = 0,
        Step1 = 1,
        Step2 = 2,
        Over = 3,
    }

    /// <summary>
    /// Must hold at least three images, since the coroutines address indices 0, 1 and 2.
    /// </summary>
    [SerializeField] UnityEngine.UI.Image[] m_Balls = null;
    [SerializeField] public AnimationCurve curve;
    [SerializeField] public AnimationCurve normalCurve;

    public Image[] balls { get { return m_Balls; } }
    public EnergyType energyType { get { return m_EnergyType; } set { m_EnergyType = value; } }
    public int[] energyPoints { get { return m_EnergyPoints; } set { m_EnergyPoints = value; } }

    EnergyType m_EnergyType = EnergyType.Rage;
    int[] m_EnergyPoints = null;

    Transform target = null;
    Vector3 startPosition = Vector3.zero;
    float delay = 0;
    float distance = 0;

    System.Action endCallBack = null;
    float duration1 = 0.01f;
    /// <summary>
    /// Flight time in seconds, recomputed by Papare for each flight.
    /// </summary>
    float duration2 = 0.85f;
    float scaleRatio = 1f;
    float normalRatio = 1f;
    Vector3 normal = Vector3.up;

    public void Begin(Vector3 _position, float _curveRatio)
    {
        startPosition = _position;
        normalRatio = _curveRatio;

        Papare();

        if (target == null)
        {
            EndProcess();
        }
        else
        {
            StartCoroutine(Co_Particle0());
            StartCoroutine(Co_Particle1());
            StartCoroutine(Co_Particle2());
        }
    }

    public void SetEndCallBack(System.Action _callBack)
    {
        endCallBack = _callBack;
    }

    void Papare()
    {
        GetTarget();

        // A random start delay of up to 0.1 s and a size factor of 0.75 to 1.25 make balls
        // launched together look uneven.
        delay = Random.Range(0f, 0.1f);
        scaleRatio = Random.Range(0.75f, 1.25f);

        gameObject.SetActive(true);
        transform.position = startPosition;
        transform.localPosition = Unity.SetZ(transform.localPosition, 0f);

        // All sprites start hidden at the ball's origin; each coroutine shows its own after its
        // delay.
        for (int i = 0; i < balls.Length; i++)
        {
            balls[i].gameObject.SetActive(false);
            balls[i].transform.localPosition = Vector3.zero;
            balls[i].transform.localScale = Vector3.one;
        }

        if (target == null)
        {
            return;
        }

        Vector3 toTargetNormalized = Vector3.Normalize(target.position - transform.position);
        // Rotates the direction to the target by 90 degrees in the XY plane, giving the axis the
        // path bows along. For example, heading (1,0,0) gives a normal of (0,1,0).
        normal = new Vector3(-toTargetNormalized.y, toTargetNormalized.x, 0f);
        distance = Vector3.Distance(transform.position, target.position);

        // Flight time scales with the ratio of this distance to the distance from the energy
        // container to the target, clamped to 0.6 to 1.2 s. A ratio of 0.3 gives 0.6 s and a ratio
        // of 2 gives 1.2 s.
        duration2 = Mathf.Clamp(distance / Vector3.Distance(SingletonMonoBehaviour<UIRootTwoD>.Instance.dungeonEnergy.transform.position, target.position), 0.6f, 1.2f);
    }

    void GetTarget()
    {
        switch (energyType)
        {
            case EnergyType.Rage: { DungeonRageBallTarget rageTarget = SingletonMonoBehaviour<DungeonRageBallTarget>.Instance; target = rageTarget != null ? rageTarget.transform : null; } break;
            case EnergyType.Team: { DungeonTeamEnergyBallTarget teamTarget = SingletonMonoBehaviour<DungeonTeamEnergyBallTarget>.Instance; target = teamTarget != null ? teamTarget.transform : null; } break;
        }
    }

    void MoveUpdate(int _index, float _timer, float _duration, Vector3 _startPostion)
    {
        Image image = balls[_index];

        // t runs from 0 to just past 1, since the last frame can overshoot the duration.
        float t = _timer / _duration;
        float v0 = curve.Evaluate(t);
        float v1 = normalCurve.Evaluate(t) * normalRatio;

        // curve drives progress along the straight line, while normalCurve times normalRatio
        // pushes sideways. The sideways push is scaled by the full distance, so the bow grows with
        // flight length.
        Vector3 _lineOffset = (target.position - _startPostion) * v0 + _startPostion;
        Vector3 _normalOffset = normal * v1 * distance;

        image.transform.position = _lineOffset + _normalOffset;
    }

    void EndProcess()
    {
        // Rage points are given by index: 0 to the main hero, 1 to the second and 2 to the third.
        // Missing or dead heroes are skipped and entries past index 2 are ignored. Team energy
        // adds only the first entry.
        if (energyPoints != null && energyPoints.Length > 0)
        {
            switch (energyType)
            {
                case EnergyType.Rage:
                    for (int i = 0; i < energyPoints.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
                                    if (hero != null && !hero.ActorData.IsDead())
                                    {
                                        hero.ActorData.AddRage(energyPoints[i]);
                                    }
                                }
                                break;
                            case 1:
                                {
                                    Player secondHero = Singleton<PlayerMgr>.Instance.GetSecondHero();
                                    if (secondHero != null && !secondHero.ActorData.IsDead())
                                    {
                                        secondHero.ActorData.AddRage(energyPoints[i]);
                                    }
                                }
                                break;
                            case 2:
                                {
                                    Player thirdHero = Singleton<PlayerMgr>.Instance.GetThirdHero();
                                    if (thirdHero != null && !thirdHero.ActorData.IsDead())
                                    {
                                        thirdHero.ActorData.AddRage(energyPoints[i]);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case EnergyType.Team:
                    if (TeamSkillManager.Instance != null)
                    {
                        TeamSkillManager.Instance.TeamEnergy += energyPoints[0];
                    }
                    break;
            }
        }
        // Cleared so a pooled ball reused later does not grant the same points again unless new
        // ones are set.
        energyPoints = null;

        gameObject.SetActive(false);

        if (endCallBack != null)
        {
            endCallBack();
            // Cleared after the call so the callback fires at most once per assignment.
            endCallBack = null;
        }
    }

    System.Collections.IEnumerator Co_Particle0()
    {
        yield return new WaitForSeconds(delay);

        // The lead sprite keeps full alpha and the full random scale.
        Image ball = balls[0];
        Vector3 startPostion = ball.transform.position;
        ball.gameObject.SetActive(true);
        ball.transform.localPosition = Vector3.zero;
        ball.transform.localScale = Vector3.one * scaleRatio;

        float timer = 0;
        // The loop starts at Step2 and ends when the timer passes the duration, moving the sprite
        // once per frame.
        Step step = Step.Step2;
        while (step < Step.Over)
        {
            timer += Time.deltaTime;
            MoveUpdate(0, timer, duration2, startPostion);
            if (timer > duration2)
            {
                step = Step.Over;
            }
            yield return null;
        }

        ball.gameObject.SetActive(false);
    }

    System.Collections.IEnumerator Co_Particle1()
    {
        yield return new WaitForSeconds(delay + 0.03f);

        Image ball = balls[1];
        Vector3 startPostion = ball.transform.position;
        ball.gameObject.SetActive(true);
        ball.transform.localPosition = Vector3.zero;
        ball.transform.localScale = Vector3.one * 0.66f * scaleRatio;

        float timer = 0;
        Step step = Step.Step2;
        while (step < Step.Over)
        {
            // Alpha fades only to 0.5 over the first half of the flight and then holds there.
            ball.color = Unity.SetAlpha(ball.color, 1f - Mathf.Clamp(timer / duration2, 0, 0.5f));

            timer += Time.deltaTime;
            MoveUpdate(1, timer, duration2, startPostion);
            if (timer > duration2)
            {
                step = Step.Over;
            }
            yield return null;
        }

        ball.gameObject.SetActive(false);
    }

    System.Collections.IEnumerator Co_Particle2()
    {
        yield return new WaitForSeconds(delay + 0.08f);

        Image ball = balls[2];
        Vector3 startPostion = ball.transform.position;
        ball.gameObject.SetActive(true);
        ball.transform.localPosition = Vector3.zero;
        // Smallest trail sprite, at half the random scale, starting 0.08 s after the lead one.
        ball.transform.localScale = Vector3.one * 0.5f * scaleRatio;

        float timer = 0;
        Step step = Step.Step2;
        while (step < Step.Over)
        {
            // Fades linearly to fully transparent by the end of the flight.
            ball.color = Unity.SetAlpha(ball.color, 1f - Mathf.Clamp01(timer / duration2));

            timer += Time.deltaTime;
            MoveUpdate(2, timer, duration2, startPostion);
            if (timer > duration2)
            {
                step = Step.Over;
            }
            yield return null;
        }

        balls[2].gameObject.SetActive(false);

        // This sprite starts last and has the same duration, so its finish marks the end of the
        // flight.
        EndProcess();
    }
}
