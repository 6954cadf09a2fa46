/*
 * Shows a tooltip for as long as the pointer is held on this object. On press the tooltip prefab
 * is created and filled with `content`. One frame later a coroutine places it next to the pointer
 * and parents it under this object. On release it is destroyed. `toolTipRef` carries the instance
 * from the press to the coroutine and the release, so a release is expected only after a press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIToolTipTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public string content;

	/// <summary>
	/// Set in OnPointerDown and used by CO_WaitForNextFrame and OnPointerUp; each press replaces it
	/// with a new instance.
	/// </summary>
	UIToolTip toolTipRef = null;

	public void SetContent(string _content)
	{
		content = _content;
	}

	#region IPointerDownHandler
	public void OnPointerDown(PointerEventData eventData)
	{
        // The press is reported through UIRootTwoD before the tooltip is built.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        GameObject toolTipObject = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UIToolTip", false, true));
        toolTipRef = toolTipObject.GetComponent<UIToolTip>();
        toolTipRef.SetContent(content);
		// Placement is deferred, so the rect size that CalShowPos reads is the one the tooltip
		// reports a frame after SetContent.
		StartCoroutine(CO_WaitForNextFrame());
    }
	#endregion

	#region IPointerUpHandler
	public void OnPointerUp(PointerEventData eventData)
	{
        GameObject.Destroy(toolTipRef.gameObject);
	}
	#endregion

	IEnumerator CO_WaitForNextFrame()
	{
		yield return null;
        // Converts the press from reference-space coordinates to world space through UIRootTwoD's
        // transform, then to this object's local space. SetParentEx then gets that local position
        // with identity rotation and unit scale.
        Vector3 pos = CalShowPos(Input.mousePosition, toolTipRef.transform as RectTransform);
        pos = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.TransformPoint(pos);
        pos = transform.InverseTransformPoint(pos);
        toolTipRef.transform.SetParentEx(transform, pos, Quaternion.identity, Vector3.one);
	}

	//求出tooltip弹出方向
	Vector3 CalShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
	{
		//计算匹配点Tooltip实际的坐标，转化成分辨率1080*1920下的比率值
		float baseHeight = 1080f;
		// Rect sizes are turned into fractions of this 1920x1080 reference, so they can be
		// compared with viewport coordinates, which run from 0 to 1.
		float baseWidth = 1920f;

		float rectHeight = _rectT.rect.height / baseHeight;
		float rectWidth = _rectT.rect.width / baseWidth;

		Vector3 viewportPos = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);
		float posOffsetX = 0;
		// If the space right of the press is narrower than the tooltip, it shifts left by half its
		// width. Otherwise, if the space on the left is too narrow, it shifts right. For example,
		// a 384-wide rect is 0.2; a press at viewport x 0.9 leaves 0.1, so the offset is -192.
		if ((1 - viewportPos.x) < rectWidth)
		{
			posOffsetX = _rectT.rect.width * -0.5f;
		}
		else if (viewportPos.x < rectWidth)
		{
			posOffsetX = _rectT.rect.width * 0.5f;
		}

		float posOffsetY = 0;
		// Vertically the tooltip always shifts half its height: down when there is too little room
		// above, up otherwise.
		if ((1 - viewportPos.y) < rectHeight)
		{
			posOffsetY = _rectT.rect.height * -0.5f;
		}
		else
		{
			posOffsetY = _rectT.rect.height * 0.5f;
		}

		//计算Tooltip的实际坐标，需考虑到正负问题
		Vector3 offset3 = new Vector3(_pressScreenPos.x / Screen.width * baseWidth, _pressScreenPos.y / Screen.height * baseHeight, 0);
		// Scales the screen press to the reference size and subtracts half of it, so the origin is
		// at the centre. For example, x 1728 on a 1920-wide screen becomes 768, and with the -192
		// offset it becomes 576.
		Vector3 showPos = offset3 + new Vector3(-baseWidth * 0.5f, -baseHeight * 0.5f, 0) + new Vector3(posOffsetX, posOffsetY, 0);

		return showPos;
	}
}
