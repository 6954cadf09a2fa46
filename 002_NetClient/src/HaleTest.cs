/*
 * Places circles of random radius (0.5 to 2) where left-mouse releases hit a collider, and draws
 * every stored circle as a red wire sphere in the editor. The first circle sits at the hit point,
 * the second touches the first, and later ones are positioned by CollisionHelper from the first
 * and last circles.
 */
using UnityEngine;
using System.Collections.Generic;

public class HaleTest : MonoBehaviour 
{
	struct Circle
	{
		public Vector3 position;
		public float radius;
	}

	List<Circle> m_CircleList = new List<Circle>();

	void OnEnable()
	{
		// Each enable starts with an empty list, so circles from an earlier enable are dropped.
		m_CircleList.Clear();
	}

	void Update ()
	{
		if ( Input.GetMouseButtonUp(0) )
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if ( Physics.Raycast(ray, out hit) )
			{
				Circle circle;
				circle.radius = Random.Range(0.5f, 2.0f);

				switch ( m_CircleList.Count )
				{
					case 0:            
					circle.position = hit.point;					
					break;

					case 1:
					Vector3 hitPoint = hit.point;
					Vector3 dir = hitPoint - m_CircleList[0].position;
					Vector3 dirN = dir.normalized;
					// Places the new circle tangent to the first in the hit direction. Example:
					// first at the origin with radius 1, new radius 0.5, hit at (3,0,0) gives a
					// centre of (1.5,0,0).
					circle.position = m_CircleList[0].position + dirN * (m_CircleList[0].radius + circle.radius);
					break;

					default:
					circle.position = CollisionHelper.GetOutsideCirclePosition(m_CircleList[0].position, m_CircleList[0].radius, 
						m_CircleList[m_CircleList.Count - 1].position, m_CircleList[m_CircleList.Count - 1].radius, circle.radius);
					break;
				}

				m_CircleList.Add(circle);
			}
		}
	}


	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;

		for (int i = 0; i < m_CircleList.Count; ++i)
		{
			Circle c = m_CircleList[i];
			Gizmos.DrawWireSphere(c.position, m_CircleList[i].radius);
		}
	}
}
