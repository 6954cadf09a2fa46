using UnityEngine;

/// <summary>
/// The airship of the main city, placed in the city scene: the city buildings are parented under
/// it and its ambience sounds from its position.
/// </summary>
public class AirShipController : SingletonMonoBehaviour<AirShipController>
{
}
