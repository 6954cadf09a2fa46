/*
 * A UniRx float property that also copies each value passed to SetValue into Unity's
 * Time.timeScale, so setting it changes game speed.
 */
using UniRx;
using UnityEngine;

public class TimeScaleReactiveProperty : ReactiveProperty<float>
{
    public TimeScaleReactiveProperty()
    {

    }

    public TimeScaleReactiveProperty(float initialValue) : base(initialValue)
    {

    }

    protected override void SetValue(float value)
    {
        base.SetValue(value);
        Time.timeScale = value;
    }
}
