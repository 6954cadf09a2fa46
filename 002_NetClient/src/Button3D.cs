/*
 * Invokes registered callbacks on pointer clicks and then passes this object to UIRootTwoD's
 * SendUseInteractiveDataToPhp.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent (typeof(BoxCollider))]
public class Button3D : MonoBehaviour ,IPointerClickHandler{
	
	private System.Action buttonClick;

	public void SetButtonClikEvent(System.Action _onClick)
	{
		// Callbacks accumulate, and RemoveButtonClickEvent drops all of them.
		buttonClick += _onClick;
	}

	public void RemoveButtonClickEvent()
	{
		buttonClick = null;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (buttonClick != null) {
			buttonClick ();
		}
		SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp (gameObject);
	}
}
