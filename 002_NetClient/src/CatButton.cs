/*
 * A Button that ignores clicks for ForbidTime seconds after each accepted click. It plays a
 * positive sound on accepted clicks and a negative sound on ignored ones. The sounds are either
 * fixed default FMOD events or the custom event paths, depending on useDefautSound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 加按钮禁用时间
/// </summary>
public class CatButton:Button
{
    [SerializeField]
    private float forbidTime = 0f;

    public float ForbidTime
    {
        get { return forbidTime; }
        set { forbidTime = value; }
    }

    private float allowTime = 0f;

    public bool useDefautSound = true;
    public string positiveSound = string.Empty;
    public string negativeSound = string.Empty;
    /// <summary>
    /// Pressing at 10.0 with forbidTime 0.5 sets allowTime to 10.5, so a press at 10.2 only plays
    /// the negative sound. Clamping keeps a negative forbidTime from lowering allowTime below the
    /// current time.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (Time.time < allowTime)
        {
            PlayNegativeSound();
            return;
        }
        base.OnPointerClick(eventData);
        PlayPositiveSound();
        allowTime = Time.time + Mathf.Clamp(forbidTime, 0, float.MaxValue);
    }

   
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// With the default sound turned off, an empty custom path plays nothing.
    /// </summary>
    void PlayPositiveSound()
    {
        if (useDefautSound)
        {
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic",Vector3.zero);
        }
        else {
            if (string.IsNullOrEmpty(positiveSound))
            {
                return;
            }
            FMODBankManager.GetInstances().PlayOneShot(positiveSound,Vector3.zero);
        }
    }

    void PlayNegativeSound()
    {
        if (useDefautSound)
        {
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_UI_nop", Vector3.zero);
        }
        else
        {
            if (string.IsNullOrEmpty(negativeSound))
            {
                return;
            }
            FMODBankManager.GetInstances().PlayOneShot(negativeSound, Vector3.zero);
        }
    }
}
