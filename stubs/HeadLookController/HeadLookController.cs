// Stand-in for the HeadLookController of Unity's head-look sample (not in the project): it would turn
// a character's head towards a target each frame. Nothing is animated; the game only switches it off.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
}
