/*
 * Floating star counter shown over a chapter building. Init places it once at the target's
 * position, SetChapterLevelType picks an animator clip by difficulty and sets the "have/total"
 * text, and LateUpdate turns it every frame to match the world camera's rotation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节星级气泡 添加于每个章节上
/// </summary>
public class ChapterStarBubble : MonoBehaviour
{
    public Text txtStar;

    private Animator animator;
    private Transform target;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_target">目标</param>
    public void Init(Transform _target)
    {
        target = _target;
        transform.position = target.position;
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// On the first display (isInit) it plays the idle clip for the difficulty; after that it plays
    /// the switch clip into that difficulty. Any other type plays no clip but still updates the
    /// text.
    /// </summary>
    public void SetChapterLevelType(ChapterLevelType _type, int _currentStar, int _totalStar, bool isInit = false)
    {
        if (_type == ChapterLevelType.Normal)
        {
            if (isInit)
                animator.Play("NormalBreathe");
            else
                animator.Play("ElitetoNormal");
        }
        else if (_type == ChapterLevelType.Elite)
        {
            if (isInit)
                animator.Play("EliteBreathe");
            else
                animator.Play("NormaltoElite");
        }
        // For example, 5 of 9 stars gives "5/9".
        txtStar.text = StringUtil.StringBuild(_currentStar, "/", _totalStar);
    }

    protected void playEffect(string name)
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, name, 1, true, WindowType.Modal, WindowLevel.EffectTop);
    }

    protected void LateUpdate()
    {
        // Copying the camera rotation keeps the bubble facing the camera as the map view moves.
        transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
    }
}
