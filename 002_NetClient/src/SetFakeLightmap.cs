/*
 * Points this object's camera at a new 512x512 render texture and publishes it and LightmapRT_UVs
 * as global shader values. It then deactivates the object after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class SetFakeLightmap : MonoBehaviour
{
	private RenderTexture LightmapRT_Tex = null;
	public Vector4 LightmapRT_UVs;

	public void DoSetFakeLightmap()
	{
		LightmapRT_Tex = new RenderTexture(512, 512, 0);
		camera.targetTexture = LightmapRT_Tex;
		Shader.SetGlobalTexture("_LightmapTex", LightmapRT_Tex);
		Shader.SetGlobalVector("_LightmapUV", LightmapRT_UVs);

		StartCoroutine(CO_DelayDisable());
	}

	private IEnumerator CO_DelayDisable()
	{
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
	
	private void OnDestroy()
	{
		DestroyImmediate(LightmapRT_Tex);
		LightmapRT_Tex = null;
	}
}
