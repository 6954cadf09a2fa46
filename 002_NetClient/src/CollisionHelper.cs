/*
 * Geometry on the horizontal XZ plane. ScanCollide tests whether a circle touches a swept strip.
 * GetOutsideCirclePosition logs the angles of the triangle joining three mutually tangent circles'
 * centres and returns Vector3.zero.
 */
using UnityEngine;

public class CollisionHelper
{
    /// <summary>
    /// 矩形脚本段判断
    /// </summary>
    /// <param name="_start_pos">矩形中轴线的起始点</param>
    /// <param name="_end_pos">矩形中轴线的末端点</param>
    /// <param name="_sweep_radius">矩形宽度的1/2</param>
    /// <param name="_position">圆心点</param>
    /// <param name="_height">高度</param>
    /// <param name="_radius">检查物体的半径</param>
    public static bool ScanCollide(Vector3 _start_pos, Vector3 _end_pos, float _sweep_radius, Vector3 _position, float _height, float _radius)
    {
        Vector2 start_pos = new Vector2(_start_pos.x, _start_pos.z);
        Vector2 end_pos = new Vector2(_end_pos.x, _end_pos.z);
        Vector2 position = new Vector2(_position.x, _position.z);
        /*获取起始点和结束点的夹角*/
        float dot_result = Vector2.Dot((start_pos - position).normalized, end_pos - position);
        // A positive dot means the ends are seen from the point less than 90° apart. Then the
        // nearer end must be within sweep plus radius, compared squared (1 and 0.5 give 2.25), or
        // the test is a miss.
        if (dot_result > 0)
        {
            /*如果起始点和结束点到起始端点的距离大于起始点和结束点到结束端点的距离 就用结束端点判断 反之使用起始端点*/
            float start_tar_dist = Vector2.SqrMagnitude(start_pos - position);
            float end_tar_dist = Vector2.SqrMagnitude(end_pos - position);
            if (start_tar_dist > end_tar_dist)
            {
                if (end_tar_dist > ((_sweep_radius + _radius) * (_sweep_radius + _radius))) return false;
            }
            else
            {
                if (start_tar_dist > ((_sweep_radius + _radius) * (_sweep_radius + _radius))) return false;
            }
        }

        Vector3 direction = _end_pos - _start_pos;/*遍历方向*/
        Vector3 origin = new Vector3(0f, _height, 0f);
        float distance = float.MaxValue;/*起始点到目标点的距离*/
        if (direction.x == 0 && direction.z == 0)
        {
            distance = Mathf.Sqrt((_start_pos.x - _position.x) * (_start_pos.x - _position.x) + (_start_pos.z - _position.z) * (_start_pos.z - _position.z));
        }
        else
        {
            /*计算目标点到起始点的射线的垂足的位置的距离*/
            Vector3 normal = Vector3.Cross(direction, origin);
            Vector3 distancePoint = _start_pos - _position;
            // Crossing with a vertical vector gives the horizontal normal (−dz·h, 0, dx·h), so
            // this is the perpendicular distance to the infinite line through both ends. h cancels
            // out, but at 0 the result is NaN and the final comparison is false.
            distance = Mathf.Abs(normal.x * distancePoint.x + normal.y * distancePoint.y + normal.z * distancePoint.z) / Mathf.Sqrt(normal.x * normal.x + normal.y * normal.y + normal.z * normal.z);/*求任一点到任一直线的距离公式*/
        }

        // The comparison is strict, so a circle exactly at sweep plus radius misses.
        return distance < _sweep_radius + _radius;
    }

    public static Vector3 GetOutsideCirclePosition(Vector3 cp1, float r1, Vector3 cp2, float r2, float r3)
    {
        // These are the sides of the tangent-circle triangle: three radii of 1 give sides of 2 and
        // each angle acos(0.5) ≈ 1.047 rad.
        float a = r1 + r2;/*cp1 cp2 的距离*/
        float b = r1 + r3;
        float c = r2 + r3;
        float angleb = Mathf.Acos((a * a + b * b - c * c) / (2 * a * b));
        float angleo = Mathf.Acos((a * a + c * c - b * b) / (2 * a * c));
        float anglev = Mathf.Acos((c * c + b * b - a * a) / (2 * b * c));
        Debug.Log(string.Format("B : {0}, O : {1}, V : {2}", angleb, angleo, anglev));
        return Vector3.zero;
    }
}
