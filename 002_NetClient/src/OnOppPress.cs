/*
 * Pointer callback signature carrying Unity UI event data plus an int rank.
 */
using UnityEngine.EventSystems;

public delegate void OnOppPress(PointerEventData eventData, int rank);
