/*
 * Exposes a public Kill that destroys the GameObject it is attached to.
 */
using UnityEngine;

public class KillUtil : MonoBehaviour {
	public void Kill() {
		Destroy(gameObject);
	}
}
