/*
 * Holds a category string on a GameObject and has no behaviour of its own.
 */
using UnityEngine;

public class MapCategory : MonoBehaviour {
	public string category;
}
