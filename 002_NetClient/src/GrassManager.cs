using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 草地管理
/// The grass patches of the scene (the children of this object). When the stage closes,
/// Clear destroys them so no grass of this stage stays behind.
/// </summary>
public class GrassManager : SingletonMonoBehaviour<GrassManager>
{
    public void Clear()
    {
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < children.Count; i++)
        {
            Destroy(children[i]);
        }
    }
}
