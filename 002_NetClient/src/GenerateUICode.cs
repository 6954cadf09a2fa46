/*
 * Empty MonoBehaviour component with no fields, methods or behaviour.
 */
using UnityEngine;

public class GenerateUICode : MonoBehaviour {

}
