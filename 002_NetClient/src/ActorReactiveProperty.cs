/*
 * Clamps every value set into a range. Values below min are raised to min, a Max of 0 means there
 * is no upper bound, and otherwise the value is clamped to max. With max 100, setting 150 gives
 * 100 and setting -5 gives 0.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// Hp能设置的HP值最大为_max
/// </summary>
public class ActorReactiveProperty:ReactiveProperty<int>
{
    private int __max;
    private int __min;

    public ActorReactiveProperty(int _max, int _min = 0)
    {
        Max = _max;
        __min = _min;
    }

    public int Max
    {
        get
        {
            return __max;
        }
        set
        {
            // A negative max becomes 0, which turns off the upper bound.
            if (value < 0)
            {
                value = 0;
            }
            __max = value;
        }
    }

    public int Min
    {
        set
        {
            __min = value;
        }
    }

    protected override void SetValue(int _value)
    {
        if (_value < __min)
        {
            _value = __min;
        }
        if (__max == 0)
        {
            base.SetValue(_value);
        }
        else
        {
            int t = Mathf.Clamp(_value, __min, __max);
            base.SetValue(t);
        }
    }

}
