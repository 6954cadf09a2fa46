using UnityEngine;

/// <summary>
/// Switch of the elite mode in the main city scene; MainStage keeps a reference to it.
/// </summary>
public class EliteSwitch : MonoBehaviour
{
}
