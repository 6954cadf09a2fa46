/*
 * Drives a loading screen's progress bar from an integer percentage. SetProgress moves the slider,
 * slides the point image between two marker objects, and fades in both the point's scale and the
 * background. Awake looks up every child by path, so it must have run before SetProgress or
 * ResetProgressState is called.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoadingSliderCtrl : MonoBehaviour {

	/// <summary>
    /// 缩放结束的进度
    /// </summary>
    const int scaleEndProgress = 10;
    /// <summary>
    /// 透明度结束的进度
    /// </summary>
    const int alphaEndProgress = 20;

    /// <summary>
    /// 资源加载进度条
    /// </summary>
    Slider Prg_ResourceLoading;
    /// <summary>
    /// 进度条进度物体起始点的物体
    /// </summary>
    GameObject Go_Left;
    /// <summary>
    /// 进度条进度物体结束点的物体
    /// </summary>
    GameObject Go_Right;
    /// <summary>
    /// 进度条移动的物体
    /// </summary>
    Image Img_Point;
    /// <summary>
    /// 进度条背景
    /// </summary>
    Image Background;


    private void Awake()
    {
        Prg_ResourceLoading = UGUITool.GetChildControl<Slider>(gameObject, "Prg_ResourceLoading");

        Img_Point = UGUITool.GetChildControl<Image>(gameObject, "Prg_ResourceLoading/Img_Point");
        
        Go_Left = transform.Find("Prg_ResourceLoading/Background/Go_Left").gameObject;
        Go_Right = transform.Find("Prg_ResourceLoading/Background/Go_Right").gameObject;

        Background = UGUITool.GetChildControl<Image>(gameObject, "Prg_ResourceLoading/Background");
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    public void SetProgress(int progress)
    {
        // Progress is a percentage; for example, 45 gives 0.45, and anything above 100 is clamped
        // to 1.
        float value = Mathf.Clamp01(progress * 0.01f);

        Prg_ResourceLoading.value = value;

        if (Img_Point != null)
            Img_Point.transform.position = new Vector3(Mathf.Lerp(Go_Left.transform.position.x, Go_Right.transform.position.x, value), Go_Left.transform.position.y, Go_Left.transform.position.z);

        // Mathf.Lerp clamps its factor, so the point reaches full scale at progress 10 and stays
        // there; 5 gives 0.5.
        float scale = Mathf.Lerp(0, 1, progress / (float)scaleEndProgress);
        if (Img_Point != null)
            Img_Point.transform.localScale = new Vector3(scale, scale, scale);

        // The background fades over the first 20 points, so 5 gives 0.25. Red, green and blue
        // equal alpha, so the tint runs from transparent black towards opaque white.
        float alpha = Mathf.Lerp(0, 1, progress / (float)alphaEndProgress);
        Background.color = new Color(alpha, alpha, alpha, alpha);
    }

    /// <summary>
    /// 重置进度状态
    /// </summary>
    public void ResetProgressState()
    {
        // Gives the same look as SetProgress(0): the point sits on the left marker at zero scale,
        // and the background is fully transparent.
        Prg_ResourceLoading.value = 0;
        if (Img_Point != null)
        {
            Img_Point.transform.position = Go_Left.transform.position;
            Img_Point.transform.localScale = Vector3.zero;
        }
        Background.color = new Color(0, 0, 0, 0);
    }
}
