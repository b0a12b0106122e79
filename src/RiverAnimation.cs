using UnityEngine;

public class RiverAnimation : MonoBehaviour {

    [SerializeField]
    Renderer river;

    [SerializeField]
    float speed,offsetX, offsetY;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        // The offset grows linearly with time. For example, offsetX 0.1 and speed 2 give x = 0.2
        // per second.
        float x = offsetX * Time.time * speed;
        float y = offsetY * Time.time * speed;
        river.material.SetTextureOffset("_MainTex", new Vector2(x,y));
	}
}
