using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture of the virtual stick: the base appears where the finger lands, the knob follows the
/// finger within CatJoyStick.stickMaxRadius, and skill icons can be shown around it. Positions
/// are canvas units with the origin at the screen centre.
/// </summary>
public class PowerController : MonoBehaviour
{
    public RectTransform stickBase;
    public RectTransform stickKnob;
    public Image[] skillIcons;

    private bool visible = false;
    private Vector3 center = Vector3.zero;

    public void SetVisible(bool _visible)
    {
        visible = _visible;
        gameObject.SetActive(_visible);
    }

    public void StartController(Vector3 _center)
    {
        center = _center;
        if (stickBase != null)
        {
            stickBase.localPosition = _center;
        }
        if (stickKnob != null)
        {
            stickKnob.localPosition = _center;
        }
        gameObject.SetActive(visible);
    }

    public void MoveController(Vector3 _position)
    {
        Vector3 offset = _position - center;
        if (offset.magnitude > CatJoyStick.stickMaxRadius)
        {
            offset = offset.normalized * CatJoyStick.stickMaxRadius;
        }
        if (stickKnob != null)
        {
            stickKnob.localPosition = center + offset;
        }
    }

    /// <summary>
    /// Lifts the finger: the knob goes back to the base and the stick hides; with _attack the skill
    /// icons are hidden too, as the touch has turned into an attack.
    /// </summary>
    public void EndController(bool _attack)
    {
        if (stickKnob != null)
        {
            stickKnob.localPosition = center;
        }
        if (_attack && skillIcons != null)
        {
            for (int i = 0; i < skillIcons.Length; i++)
            {
                if (skillIcons[i] != null)
                {
                    skillIcons[i].gameObject.SetActive(false);
                }
            }
        }
        gameObject.SetActive(false);
    }

    public void SetSKillVisible(int _index, bool _visible, int _skillId)
    {
        if (skillIcons == null || _index < 0 || _index >= skillIcons.Length || skillIcons[_index] == null)
        {
            return;
        }
        skillIcons[_index].gameObject.SetActive(_visible);
        if (_visible)
        {
            RefIcon.SetSprite(skillIcons[_index], RefSkill.GetRefData(_skillId).Icon);
        }
    }
}
