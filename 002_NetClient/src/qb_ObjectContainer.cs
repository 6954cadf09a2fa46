/*
 * MonoBehaviour with an empty body, declaring no fields or methods.
 */
using UnityEngine;

public class qb_ObjectContainer : MonoBehaviour 
{
}
