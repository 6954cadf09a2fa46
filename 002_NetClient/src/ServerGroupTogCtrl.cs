/*
 * Connects one server-group toggle to a callback: when the toggle turns on, it calls the callback
 * set last, giving the int version the stored group index. Each SetToggleEvent overload clears the
 * other, so at most one runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerGroupTogCtrl : MonoBehaviour
{
    public Toggle toggle;
    public Text txtTitle;
    private int serverGroupIndex;
    private System.Action<int> callBackIndex;
    private System.Action callBack;

    private void Awake()
    {
        this.toggle.onValueChanged.AddListener(this.ExcuteEvent);
    }

    public void SetToggleGroup(ToggleGroup _group)
    {
        this.toggle.group = _group;
    }

    public void SetGroupIndex(int _groupIndex)
    {
        this.serverGroupIndex = _groupIndex;
    }

    public void SetTitle(string _title)
    {
        this.txtTitle.text = _title;
    }

    public void SetToggleEvent(System.Action<int> _callBackIndex)
    {
        this.callBackIndex = _callBackIndex;
        this.callBack = null;
    }

    public void SetToggleEvent(System.Action _callBack)
    {
        this.callBack = _callBack;
        this.callBackIndex = null;
    }

    public void RemoveToggleEvent()
    {
        // This also removes the listener Awake added, so neither callback fires afterwards.
        this.toggle.onValueChanged.RemoveAllListeners();
    }

    private void ExcuteEvent(bool _value)
    {
        // Only a change to on triggers a callback; a toggle turned off by its group does nothing.
        if (_value && this.callBackIndex != null)
        {
            this.callBackIndex(this.serverGroupIndex);
        }
        if (_value && this.callBack != null)
        {
            this.callBack();
        }
    }

}
