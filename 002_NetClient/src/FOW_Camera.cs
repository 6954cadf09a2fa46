/*
 * Each frame sizes the orthographic camera to cover TotalMapSize and publishes that size and its
 * render texture as global shader values.
 */
using UnityEngine;

public class FOW_Camera : MonoBehaviour
{
    public float TotalMapSize;

    /// <summary>
    /// 更新章节改变遮罩
    /// </summary>
    private void Update()
    {
        camera.orthographicSize = TotalMapSize / 2;
        Shader.SetGlobalFloat("_TotalMapSize", TotalMapSize);
        Shader.SetGlobalTexture("_MapSplat", camera.targetTexture);	//设置WorldMap Shader中的属性
    }
}
