/*
 * Guide arrow that stays near a follow target and points along the navmesh path to a point target.
 * Init places it, computes a path and faces the first leg. Update eases position and rotation
 * toward endPos and endRotation and recomputes the path every updateFace seconds. PickUpPos finds
 * the first path corner beyond GuideArrowDistance of the follower on the horizontal plane, and
 * GetPos with LineInterCircle puts endPos where that leg meets a circle of that radius.
 */
using UnityEngine;

/// <summary>
/// 小箭头指向组件
/// </summary>
public class PointToTarget : MonoBehaviour
{

    public Renderer render;
    private GameObject followTarget;
    private GameObject pointTarget;
    private NavMeshPath path = new NavMeshPath();
    private Quaternion endRotation;
    private Vector3 endPos;
    private float curTime;
    private float updateFace = 0.1f;

    /// <summary>
    /// Tracks whether the arrow is shown, so ShowEffect runs only when Init follows a Hide or first
    /// use.
    /// </summary>
    private bool lastState;

    void Awake()
    {
        render = gameObject.GetChildControl<Renderer>("Arrow");
    }

    public void Init(GameObject _followTarget, GameObject _pointTarget)
    {
        followTarget = _followTarget;
        pointTarget = _pointTarget;

        gameObject.transform.position = followTarget.transform.position;
        endPos = followTarget.transform.position;

        // An area mask of -1 lets the path cross all navmesh areas.
        NavMesh.CalculatePath(followTarget.transform.position, pointTarget.transform.position, -1, path);
        if (path != null && path.status == NavMeshPathStatus.PathComplete)
        {
            endRotation = Quaternion.LookRotation(path.corners[1] - followTarget.transform.position);
            gameObject.transform.rotation = endRotation;
        }

        gameObject.SetActive(true);
        
        if(!lastState)
        {
            ShowEffect();
        }

        lastState = true;
    }

    public void Hide()
    {
        lastState = false;
        HideEffect();
    }

    void Update()
    {
        if (followTarget != null && pointTarget != null)
        {
            // A factor of 5 * deltaTime closes that share of the gap each frame, about 8 percent
            // at 60 frames per second, giving smooth easing.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position , endPos , 5 * Time.deltaTime);
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, endRotation , 5 * Time.deltaTime);

            curTime += Time.deltaTime;
            if(curTime > updateFace)
            {
                curTime = 0;
                NavMesh.CalculatePath(followTarget.transform.position, pointTarget.transform.position, -1, path);
                if (path != null && path.status == NavMeshPathStatus.PathComplete)
                {
                    PickUpPos();
                }
            }
        }
    }

    /// <summary>
    /// 得到矢量场循环箭头出现点
    /// </summary>
    private void PickUpPos()
    {
        // If no corner lies beyond the radius, the first leg is used.
        Vector3 linePosA = path.corners[0];
        Vector3 linePosB = path.corners[1];
        Vector3 circlePos = followTarget.transform.position.SetY(0);
        for (int i = 0; i < path.corners.Length; i++)
        {
            Vector3 tempPosB = path.corners[i];
            if (Vector3.Distance(tempPosB.SetY(0), circlePos) > Singleton<GeneralDefine>.Instance.GuideArrowDistance)
            {
                // The leg runs from the previous corner to the first corner outside the radius.
                linePosA = i > 0 ? path.corners[i - 1] : tempPosB;
                linePosB = tempPosB;
                break;
            }
        }

        endPos = GetPos(linePosA, linePosB, followTarget.transform.position, Singleton<GeneralDefine>.Instance.GuideArrowDistance);
        endRotation = Quaternion.LookRotation(linePosB - linePosA);
    }

    /// <summary>
    /// 已知线段和圆心、半径求交点坐标
    /// </summary>
    /// <param name="linePosA">线点A</param>
    /// <param name="linePosB">线点B</param>
    /// <param name="circlePos">圆心坐标</param>
    /// <param name="radius">半径</param>
    private Vector3 GetPos(Vector3 linePosA, Vector3 linePosB, Vector3 circlePos, float radius)
    {
        // The crossing is solved in the XZ plane and given the average height of the leg's ends.
        float y = (linePosA.y + linePosB.y) / 2f;
        linePosA = linePosA.SetY(0);
        linePosB = linePosB.SetY(0);
        circlePos = circlePos.SetY(0);
        Vector2 pos = LineInterCircle(new Vector2(linePosA.x, linePosA.z), new Vector2(linePosB.x, linePosB.z), new Vector2(circlePos.x, circlePos.z), radius); ;
        return new Vector3(pos.x, y, pos.y);
    }

    /// <summary>
    /// 已知根据圆心，半径及线段上的点求线段和圆的交点坐标
    /// </summary>
    /// <param name="ptStart">线起点</param>
    /// <param name="ptEnd">线结束点</param>
    /// <param name="ptCenter">圆心</param>
    /// <param name="Radius2">半径</param>
    /// <returns></returns>
    private Vector2 LineInterCircle(Vector2 ptStart, Vector2 ptEnd, Vector2 ptCenter, float Radius2)
    {
        Vector2 vLine = ptStart - ptEnd;
        Vector2 pToC = ptCenter - ptEnd;
        float vLineLen = vLine.magnitude;
        float pToCLen = pToC.magnitude;
        float dot = Vector2.Dot(vLine, pToC);
        float cosAngle = dot / (vLineLen * pToCLen);
        // The centre is projected onto the line: |pToC| times the cosine is its distance from
        // ptEnd along the line, so centerProject is the foot of the perpendicular from the centre.
        Vector2 centerProject = ptEnd + cosAngle * pToCLen * vLine.normalized;
        float dProject2Center = (centerProject - ptCenter).magnitude;
        float dis = Mathf.Sqrt(Radius2 * Radius2 - dProject2Center * dProject2Center);
        // Half the chord, dis, is stepped from the foot toward ptEnd. Example: start (0,0), end
        // (10,0), centre (0,0) and radius 3 give a foot at (0,0), dis 3 and the point (3,0).
        return centerProject - vLine.normalized * dis;
    }

    private void ShowEffect()
    {
        if (render == null)
        {
            CatDebugger.LogError("null");
            return;
        }
    }

    private void HideEffect()
    {
        if (render == null)
        {
            gameObject.SetActive(false);
            CatDebugger.LogError("null");
            return;
        }
    }
}
