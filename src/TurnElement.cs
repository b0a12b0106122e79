using UnityEngine;

public class TurnElement : MonoBehaviour
{
    [SerializeField]
    private float turnSpeed = 5;
	
	// Update is called once per frame
	void Update () {
        // turnSpeed is degrees per second around the local Z axis; 5 gives one full turn every 72
        // seconds.
        transform.Rotate(Vector3.forward * Time.deltaTime * turnSpeed);
	}
}
