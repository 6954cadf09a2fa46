using UnityEngine;

/// <summary>
/// The base of a component kept as the one object of its kind (Game_NotificationManager).
/// </summary>
public class Game_SingleTonGameObject<T> : MonoBehaviour where T : MonoBehaviour
{
}
