/*
 * Swaps this object's Renderer material between two materials set in the Inspector, chosen by a
 * boolean flag.
 */
using UnityEngine;

public class GamePlayChanllengeMaterialController : MonoBehaviour 
{

	[SerializeField]
	private Material m_UnNorMaterial;
	[SerializeField]
	private Material m_NorMaterial;

	private Renderer m_renderer;
	public Renderer castleRenderer
	{
		get
		{
			// The Renderer is fetched on first use and cached, so repeated SetMaterial calls skip
			// GetComponent.
			if (m_renderer == null)
			{
				m_renderer = GetComponent<Renderer> ();
			}
			return m_renderer;
		}
	}

	public void SetMaterial(bool isNor)
	{
		if (isNor) 
		{
			castleRenderer.material = m_NorMaterial;
		} 
		else 
		{
			castleRenderer.material = m_UnNorMaterial;
		}
	}
}
