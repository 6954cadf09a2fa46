/*
 * Plays a per-actor camera animation and turns the camera toward target in LateUpdate, after the
 * frame's animation has moved it. OnFeature pauses the current clip by setting its speed to zero
 * for a given number of seconds. Update then resumes the clip through EndFeature once that time
 * has passed.
 */
using UnityEngine;

// 組隊技玩家介面鏡頭控制
public class TeamSkillCameraCtrl : MonoBehaviour
{
    public Transform target;
    public Camera cam;
    public Animation TSC_Animation;

    private string animationClipName;

    private bool feature;
    /// <summary>
    /// Pause length in seconds; each OnFeature call replaces it.
    /// </summary>
    private float featureDuration = .5f;

    private float featureTime = -1;

    private void Update()
    {
        if (feature)
            if (Time.time - featureTime > featureDuration)
                EndFeature();
    }

    private void LateUpdate()
    {
        cam.transform.LookAt(target);
    }

    public void PlayTeamSkillCameraAnimation(int actorId)
    {
        // Example: actorId 12 plays the clip named Camera_12.
        var animationName = $"Camera_{actorId}";

        // 播放動畫
        DoPlayTeamSkillCameraAnimation(animationName);
    }

    private void DoPlayTeamSkillCameraAnimation(string _animationName)
    {
        TSC_Animation.Stop();
        TSC_Animation.Play(_animationName);
        animationClipName = _animationName;
    }

    private void OnFeature(float _param)
    {
        // Does nothing unless the last played clip has a state in TSC_Animation.
        if (TSC_Animation[animationClipName] != null)
        {
            TSC_Animation[animationClipName].speed = 0f;
            feature = true;
            featureTime = Time.time;
            featureDuration = _param;
        }
    }

    private void EndFeature()
    {
        if (TSC_Animation[animationClipName] != null)
        {
            TSC_Animation[animationClipName].speed = 1;
            feature = false;
            featureTime = -1;
        }
    }
}
