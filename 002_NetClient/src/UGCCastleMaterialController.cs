/*
 * Sets the material on this object's Renderer by index: 1, 2 and 3 pick the three serialized
 * materials, and any other index leaves it unchanged. The Renderer is fetched on first use and
 * cached.
 */
using UnityEngine;

public class UGCCastleMaterialController : MonoBehaviour {
	[SerializeField] private Material m_JokulMaterial;
	[SerializeField] private Material m_VolcanoMaterial;
	[SerializeField] private Material m_GrasslandMaterial;
	private Renderer m_renderer;
	public Renderer castleRenderer{
		get{
			if(m_renderer==null)
			{
				m_renderer=GetComponent<Renderer>();
			}
			return m_renderer;
		}
	}
	public void SetMaterial(int index)
	{
		switch (index) {
		case 1:castleRenderer.material = m_JokulMaterial;break;
		case 2:castleRenderer.material = m_VolcanoMaterial;break;
		case 3:castleRenderer.material = m_GrasslandMaterial;break;
		default:break;
		}
	}
}
