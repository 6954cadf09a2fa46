/*
 * Defines a component whose Start, Update and LateUpdate do nothing.
 */
using UnityEngine;

public class exEventMng : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void LateUpdate()
    {

    }
}
