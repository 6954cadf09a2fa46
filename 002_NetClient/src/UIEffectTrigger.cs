using UnityEngine;

/// <summary>
/// A UI effect set up on a control: PlayEffect plays effectName on this object (sorted by
/// windowType, or by sortingOrder when that is not zero), RecyleEffect takes it away. The trigger
/// registers with the window it sits in, so the window takes its effect away when it closes.
/// </summary>
public class UIEffectTrigger : MonoBehaviour
{
    public string effectName;
    public float scale = 1f;
    public WindowType windowType = WindowType.Flag;
    public int sortingOrder;

    private bool isPlaying;

    private void Start()
    {
        UIBaseWindow window = UGUITool.FindInParents<UIBaseWindow>(gameObject);
        if (window != null)
        {
            window.RegUIEffectTrigger(this);
        }
    }

    /// <summary>
    /// Plays the effect from its start; one already playing is replaced.
    /// </summary>
    public void PlayEffect()
    {
        if (string.IsNullOrEmpty(effectName))
        {
            return;
        }
        RecyleEffect();
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, effectName, scale, true, windowType, sortingOrder);
        isPlaying = true;
    }

    public void RecyleEffect()
    {
        if (isPlaying && !string.IsNullOrEmpty(effectName))
        {
            Singleton<SFXPlay>.Instance.Stop(gameObject, effectName);
        }
        isPlaying = false;
    }

    private void OnDestroy()
    {
        RecyleEffect();
    }
}
