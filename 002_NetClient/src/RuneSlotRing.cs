/*
 * Holds the two ring images of a rune slot and animates them filling, plus plays a circle effect
 * on each. RingChane starts the fill tweens, and iTween reports progress through the OnUpdateTween
 * methods on this object, which write the fill amounts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RuneSlotRing :MonoBehaviour
{
    public int Effectz=0;

    public List<Image> Ringlist = new List<Image>();
    public List<Vector3> EffecetCirclePos = new List<Vector3>();
    public List<Vector3> EffecetCircleRot = new List<Vector3>();
    public List<Vector3> EffectCircleScale = new List<Vector3>();
    public void RingChane()
    {
        // Only an empty ring is animated, so a ring already full is not played again; ring 0 fills
        // counter-clockwise from origin 2 over 0.35 s.
        if (Ringlist[0].fillAmount == 0)
        {
            Ringlist[0].fillClockwise = false;
            Ringlist[0].fillOrigin = 2;
            // iTween calls "OnUpdateTween" by name on this object, so renaming that method stops
            // the fill with no compile error.
            iTween.ValueTo(Ringlist[0].gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.35f, "onupdate", "OnUpdateTween", "onupdatetarget", gameObject));

        }
        // Ring 1 fills clockwise from origin 0 and reports through "OnUpdateTween2", so both rings
        // can tween at the same time.
        if (Ringlist[1].fillAmount == 0)
        {
            Ringlist[1].fillClockwise = true;
            Ringlist[1].fillOrigin = 0;
            iTween.ValueTo(Ringlist[1].gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.35f, "onupdate", "OnUpdateTween2", "onupdatetarget", gameObject));
        }
    }

    public void EffectCircleChang()
    {
        // Uses the first two entries of Ringlist and the three transform lists, so each needs at
        // least two items in the inspector.
        for(int i=0; i<2; i++)
        {
            EffectCtrl Effect = Singleton<SFXPlay>.Instance.PlayUIEffect(Ringlist[i].gameObject, "E_UI_RunePromote_4", 1, true);
            Effect.transform.localPosition = EffecetCirclePos[i];
            Effect.transform.localScale = EffectCircleScale[i];
            Effect.transform.localEulerAngles = EffecetCircleRot[i];
        }
    }
    private void OnUpdateTween(float value)
    {
        Ringlist[0].fillAmount = value;
    }

    private void OnUpdateTween2(float value)
    {
        Ringlist[1].fillAmount= value;
    }

}
