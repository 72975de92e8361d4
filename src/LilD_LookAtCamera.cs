/*
 * Turns this object to face the target every frame, in LateUpdate after movement.
 */
using UnityEngine;

public class LilD_LookAtCamera : MonoBehaviour {
	public GameObject target;

	void LateUpdate() {
		transform.LookAt(target.transform);
	}
}
