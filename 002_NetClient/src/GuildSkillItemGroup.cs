/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using LitJson;
using UnityEngine;

public class GuildSkillItemGroup : MonoBehaviour
{	
}
