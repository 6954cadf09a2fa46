/*
 * Declares an empty event type with no fields or behavior.
 */
using UnityEngine;
using System.Xml.Serialization;

public class exEvent
{
}
