using UnityEngine;

/// <summary>
/// A met/unmet mark: shows its true object (a tick) or its false object (a cross).
/// </summary>
public class TrueFalseImage : MonoBehaviour
{
    public GameObject goTrue;
    public GameObject goFalse;

    public void SetTrue()
    {
        Switch(true);
    }

    public void SetFalse()
    {
        Switch(false);
    }

    public void Switch(bool _value)
    {
        if (goTrue != null)
        {
            goTrue.SetActive(_value);
        }
        if (goFalse != null)
        {
            goFalse.SetActive(!_value);
        }
    }
}
