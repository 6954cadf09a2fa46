using UnityEngine;

public class SPC_Focal : MonoBehaviour
{

	public Transform zoomCam;
	
	
	// Update is called once per frame
	void Update()
	{

        Shader.SetGlobalVector("_FocalPoint", transform.position);

        // The zoom is the camera's negated local z divided by 100, so a z of -500 gives 5.
        Shader.SetGlobalFloat("_CameraZoom", -zoomCam.transform.localPosition.z/100);

	}
}
