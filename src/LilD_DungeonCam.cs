/*
 * Follows the target at its starting offset, in LateUpdate so the target has already moved.
 */
using UnityEngine;

public class LilD_DungeonCam : MonoBehaviour {
	public GameObject target;
	Vector3 offset;

	void Start () {
		offset = transform.position - target.transform.position;
	}
	
	void LateUpdate () {
		Vector3 newPos = target.transform.position + offset;
		transform.position = newPos;
	}

}
