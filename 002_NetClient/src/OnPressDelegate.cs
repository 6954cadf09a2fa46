/*
 * Press callback signature that receives only Unity's pointer event data.
 */
using UnityEngine.EventSystems;

public delegate void OnPressDelegate(PointerEventData eventData);
