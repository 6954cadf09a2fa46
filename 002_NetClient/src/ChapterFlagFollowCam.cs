public class ChapterFlagFollowCam : UnityEngine.MonoBehaviour
{
    private bool hasBaseHeight;
    private float baseHeight;

    private void OnEnable()
    {
         MsgSender.RegisterMsg(SendType.AreaStageCamDrag , OnDrag);
    }

    private void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.AreaStageCamDrag , OnDrag);
    }
    
    /// <summary>
    /// Sinks the flag by the sum of the squared horizontal distances to the camera times 0.0001. A
    /// 100 unit offset in x lowers it by 1 below its starting height.
    /// </summary>
    private void OnDrag(params object[] _objs)
    {
        var camera = SingletonMonoBehaviour<HomeCameraMgr>.Instance.gameObject.transform.Find("CameraPivot/CameraZoom/Main Camera").gameObject;
        UnityEngine.Vector3 cameraPostion = camera.transform.position ;
        UnityEngine.Vector3 flagPostion = this.transform.position ;
        if (!hasBaseHeight)
        {
            baseHeight = flagPostion.y;
            hasBaseHeight = true;
        }
        var diff = cameraPostion - flagPostion;
        float dy_x = diff.x * diff.x * 0.0001f;
        float dy_z = diff.z * diff.z * 0.0001f;
        // The drop is applied to the starting height on every drag message, so it is set rather
        // than added up.
        flagPostion.y = baseHeight - (dy_x + dy_z);
        this.transform.position = flagPostion;
    }
}
