/*
 * Keeps a clickable name label over a world object. Init sets the target, offset and text, moves
 * the label under the 2D UI root's chapter bubble container and finds its red-point child. Each
 * LateUpdate projects the target's position plus the offset through the main world camera into UI
 * space and sets the local Z to zero; with no target the label stays where it is. A click invokes
 * OnClickEvent when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChapterBuildingNameCtrl : FollowGameObject,IPointerClickHandler
{
	public GameObject NameGo;
	public Image imgBg;
	public Button button;
	public Text txtName;
	public float bgAlpha;
	public float txtAlpha;
	public System.Action OnClickEvent;
    public GameObject redPoint;

	protected override void OnAwake()
	{
		base.OnAwake();
    }

    public void Init(string _name, Transform _target, Vector3 _offset)
    {
        followObj = _target;
        offset = _offset;
        txtName.text = _name;
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.chapterBubbleContainer.transform);
        transform.localScale = Vector3.one;
        redPoint = transform.Find("Go_Name/Img_RedPoint").gameObject;
    }

    public void SetRedPoint(bool isRed)
    {
        redPoint.gameObject.SetActive(isRed);
    }

    protected override void LateUpdate()
    {
        if (followObj == null)
        {
            return;
        }
        transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainWorldCamera);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

    public void OnPointerClick ( PointerEventData eventData )
	{
		if(OnClickEvent != null)
		{
			OnClickEvent();
		}
	}
}
