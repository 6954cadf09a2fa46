/*
 * Each Update copies target's world position and rotation onto binded, doing nothing while either
 * is unset.
 */
using UnityEngine;

public class ContactBind : MonoBehaviour
{
    public Transform binded, target;

    private void Update()
    {
        if (!binded) return;
        if (!target) return;

        binded.position = target.position;
        binded.rotation = target.rotation;
    }
}
