/*
 * Its Awake, Start, Update and OnDestroy do nothing, so subclasses override only the ones they
 * need.
 */
using UnityEngine;

public class TimeShiftBaseObject : MonoBehaviour
{
    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
   
    }

    protected virtual void Update()
    {
        
    }

    protected virtual void OnDestroy()
    {

    }
}
