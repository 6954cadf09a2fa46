/*
 * Launches a burst of energy balls from a world point toward the rage or team target and recycles
 * itself when the burst ends. Begin reparents the group under the 2D UI energy container and
 * converts the point to canvas space. It then starts the requested number of balls at random spots
 * around that point. The last started ball carries the energy points and the end callback, so the
 * points are granted once and the group is pooled again after that ball finishes.
 */
using UnityEngine;

public class DungeonEnergyBallGroup : MonoBehaviour
{
    DungeonEnergyBall.EnergyType m_EnergyType = DungeonEnergyBall.EnergyType.Rage;
    public DungeonEnergyBall.EnergyType energyType { get { return m_EnergyType; } set { m_EnergyType = value; } }

    int[] m_EnergyPoints = null;
    public int[] energyPoints { get { return m_EnergyPoints; } set { m_EnergyPoints = value; } }

    public DungeonEnergyBall[] energyBalls = null;
    public float radius = 1f;

    public void Begin(int _num, Vector3 _position)
    {
        gameObject.SetActive(true);
        ExtensionMethod.SetParentEx(transform, SingletonMonoBehaviour<UIRootTwoD>.Instance.dungeonEnergy.transform, Vector3.zero, Quaternion.identity, Vector3.one);

        Vector3 targetPosition = UI3DWidgetManager.WorldToUgui(_position, CameraManager.MainCamera);
        int anchorIndex = 0;

        for (int i = 0; i < energyBalls.Length; i++)
        {
            if(i < _num)
            {
                anchorIndex = i;

                energyBalls[i].gameObject.SetActive(true);
                energyBalls[i].energyType = energyType;

                Vector3 position = targetPosition + GetRandomOffset();
                // Balls starting above the target get a positive curve sign and those below get a
                // negative one. The curve strength is a random value from 0.5 to 1.
                float normalCurveRatio = (IsHighThanTarget(targetPosition) ? 1 : -1) * Random.Range(0.5f, 1.0f);
                energyBalls[i].Begin(position, normalCurveRatio);
            }
            else
            {
                energyBalls[i].gameObject.SetActive(false);
            }
        }

        energyBalls[anchorIndex].energyPoints = energyPoints;
        energyBalls[anchorIndex].SetEndCallBack(OnPerformanceEnd);
    }

    Vector3 GetRandomOffset()
    {
        float x = Random.Range(-radius, radius);
        // Picks a point inside a circle of this radius. With radius 1 and x of 0.6, y is drawn
        // from -0.8 to 0.8.
        float yAbs = Mathf.Sqrt(radius * radius - x * x);
        float y =  Random.Range(-yAbs, yAbs);

        return new Vector3(x, y, 0);
    }

    void OnPerformanceEnd()
    {
        try
        {
            switch (energyType)
            {
                case DungeonEnergyBall.EnergyType.Rage:

                    DungeonEnergyPool.RecycleRageBall(gameObject);
                    SingletonMonoBehaviour<DungeonRageBallTarget>.Instance.PlayEffect();
                    break;
                case DungeonEnergyBall.EnergyType.Team:

                    DungeonEnergyPool.RecycleTeamEnergyBall(gameObject);
                    SingletonMonoBehaviour<DungeonTeamEnergyBallTarget>.Instance.PlayEffect();
                    break;
            }
        }
        catch (System.Exception e)
        {
            // Errors here, such as a missing target singleton, are logged instead of thrown.
            CatDebugger.Log(e);
        }
    }

    bool IsHighThanTarget(Vector3 _position)
    {
        switch (energyType)
        {
            case DungeonEnergyBall.EnergyType.Rage: return _position.y > SingletonMonoBehaviour<DungeonRageBallTarget>.Instance.transform.position.y;
            case DungeonEnergyBall.EnergyType.Team: return _position.y > SingletonMonoBehaviour<DungeonTeamEnergyBallTarget>.Instance.transform.position.y;
        }

        // Reached only for an energy type without a case.
        return true;
    }
}
