// Stand-in for the LuaFramework template's AppView (the template is not in the project): the view
// StartUpCommand puts on the scene's GlobalGenerator object. The template's one shows the resource
// update's progress messages; nothing in this game sends them, so it has no members.
using UnityEngine;

public class AppView : MonoBehaviour
{
}
