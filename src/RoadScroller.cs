using UnityEngine;

public class RoadScroller : MonoBehaviour {



	public float speed;
    float temp;

    void Update()
    {

        // Wraps the offset above 1 so it stays small; with a repeating texture the jump is not
        // visible.
        if (temp > 1f)
        {
            temp = 0;
        }
        // Speed is added once per frame, so scroll rate depends on frame rate.
        temp = temp + speed;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0,temp));

    }
 }
