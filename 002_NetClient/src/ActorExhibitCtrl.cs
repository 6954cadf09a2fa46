/*
 * Lets the user spin this object about its vertical axis by pressing on it and dragging the mouse
 * horizontally.
 */
using UnityEngine;

public class ActorExhibitCtrl : MonoBehaviour {

    bool isPress = false;
    float curMouseX = 0;
    float lastMouseX = 0;
    float deltaX = 0;

    void OnMouseDown()
    {
        isPress = true;
        lastMouseX = curMouseX = Input.mousePosition.x;
    }

    void OnMouseUp()
    {
        isPress = false;
    }

    // Update is called once per frame
    void Update () {
	    if(isPress == true)
        {
            curMouseX = Input.mousePosition.x;
            deltaX = curMouseX - lastMouseX;
            RotateModel(deltaX);
            lastMouseX = curMouseX;
        }
	}

    void RotateModel(float _deltaX)
    {
        // Each pixel of horizontal mouse movement turns the object one degree, and rightward drags
        // turn it negatively.
        this.transform.Rotate(new Vector3(0, -_deltaX, 0));
    }
}
