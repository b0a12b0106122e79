/*
 * Hides every direct child of this waypoint's transform when it starts.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	void Start () {
        foreach (Transform arrow in transform) {
            arrow.gameObject.SetActive(false);
        }
	}
}
