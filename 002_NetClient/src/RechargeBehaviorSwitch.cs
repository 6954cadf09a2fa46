/*
 * Deactivates its own GameObject when enabled unless function 55 is open.
 */
using UnityEngine;

public class RechargeBehaviorSwitch : MonoBehaviour {

	void OnEnable () {
        this.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen(55));
	}
}
