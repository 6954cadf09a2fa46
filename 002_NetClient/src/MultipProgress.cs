using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar of two filled images: the front shows the value, the transition image behind it shows
/// where the value was and follows it over transitionTime seconds. Going down, the front drops at
/// once and the transition drains after it; going up, the transition jumps and the front fills up
/// to it. Values are fractions of the full bar (0..1).
/// </summary>
public class MultipProgress : MonoBehaviour
{
    public Image imgFore;
    public Image imgTransition;
    public float transitionTime = 0.5f;

    private float value;
    private float followFrom;
    private float followTimer;

    /// <summary>
    /// Shows _value at once, with nothing following.
    /// </summary>
    public void Init(float _value)
    {
        value = Clamp(_value);
        followTimer = 0f;
        SetFill(imgFore, value);
        SetFill(imgTransition, value);
    }

    /// <summary>
    /// Moves the bar to _value; the lagging image follows over transitionTime.
    /// </summary>
    public void SetValue(float _value)
    {
        float target = Clamp(_value);
        if (target < value)
        {
            followFrom = Fill(imgTransition, value);
            SetFill(imgFore, target);
        }
        else if (target > value)
        {
            followFrom = Fill(imgFore, value);
            SetFill(imgTransition, target);
        }
        else
        {
            return;
        }
        value = target;
        followTimer = transitionTime;
        if (followTimer <= 0f)
        {
            Init(target);
        }
    }

    private void Update()
    {
        if (followTimer <= 0f)
        {
            return;
        }
        followTimer -= Time.deltaTime;
        float t = followTimer > 0f ? 1f - followTimer / transitionTime : 1f;
        float shown = Mathf.Lerp(followFrom, value, t);
        // The image that lags is the one not yet at the value.
        if (Fill(imgTransition, value) > value)
        {
            SetFill(imgTransition, shown);
        }
        else
        {
            SetFill(imgFore, shown);
        }
    }

    private static float Clamp(float _value)
    {
        // A zero maximum gives NaN or infinity; both read as an empty bar.
        return float.IsNaN(_value) || float.IsInfinity(_value) ? 0f : Mathf.Clamp01(_value);
    }

    private static float Fill(Image _image, float _default)
    {
        return _image != null ? _image.fillAmount : _default;
    }

    private static void SetFill(Image _image, float _value)
    {
        if (_image != null)
        {
            _image.fillAmount = _value;
        }
    }
}
