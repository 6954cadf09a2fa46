using UnityEngine;

/// <summary>
/// Row of buff icons over an actor's head; the actor keeps the one it shows.
/// </summary>
public class HeadUpBuffGroupCtrl : MonoBehaviour
{
}
