using UnityEngine;

public class SFXEditorTest : MonoBehaviour
    {

        // Update is called once per frame
        void Update()
        {
            // Drives the SFX motion frame manager once per frame, as no other code here updates
            // it.
            Singleton<SFXMotionFrameMgr>.Instance.Update();
        }

    }
