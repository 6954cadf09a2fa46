/*
 * A red-point marker that is placed once at a target's position and copies the main world camera's
 * rotation every frame, so it faces the view; the dot is toggled only when its state changes.
 */
using UnityEngine;
using UnityEngine.UI;
public class GamePlayRedBubble : MonoBehaviour
{
    public Image redPoint;
    Transform target;
    
    public void Init(Transform _target)
    {
        target = _target;
        transform.position = target.position;
	}
	
	public void RedPointIsvisible(bool isvisible)
	{
        if (redPoint != null)
        {
            if(redPoint.gameObject.activeSelf != isvisible)
                redPoint.gameObject.SetActive(isvisible);
        }
	}
    protected void LateUpdate()
    {
        this.transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
    }
}   
