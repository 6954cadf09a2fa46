/*
 * Sets the global shader vector _UGC_MapCenter to this object's world position, only on frames
 * where that position has changed.
 */
using UnityEngine;

public class TEMP_UGC_MapShaderSetting : MonoBehaviour
{
    private Transform tr;
    private Vector3 __oldPos = Vector3.zero;

	void Start()
    {
    }
	
	void Update()
    {
        if (tr == null)
        {
            tr = transform;
        }

        if (__oldPos != tr.position)
        {
            Shader.SetGlobalVector("_UGC_MapCenter", tr.position);
            __oldPos = tr.position;
        }
	}
}
