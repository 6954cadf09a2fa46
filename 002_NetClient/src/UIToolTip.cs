using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A small text tooltip; UIToolTipTrigger creates one while the pointer is down and places it.
/// </summary>
public class UIToolTip : MonoBehaviour
{
    private Text txtContent;

    private void Awake()
    {
        txtContent = GetComponentInChildren<Text>(true);
    }

    public void SetContent(string _content)
    {
        if (txtContent == null)
        {
            txtContent = GetComponentInChildren<Text>(true);
        }
        txtContent.text = _content;
    }
}
