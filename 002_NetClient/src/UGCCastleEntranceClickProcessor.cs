/*
 * Reports a press on the castle entrance as an interaction, then closes the castle entrance
 * window.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGCCastleEntranceClickProcessor : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		UIRootTwoD.Instance.SendUseInteractiveDataToPhp(base.gameObject);
		Singleton<UIWindowController>.Instance.CloseWindow("UGCCastleEntranceWin", true);
	}
}
