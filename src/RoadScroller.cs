/*
 * Scrolls the road texture downward by adding speed to its vertical offset every frame, with no
 * time scaling. Once the offset passes 1, it is reset to 0. CarManager sets speed.
 */
using UnityEngine;

public class RoadScroller : MonoBehaviour {



	public float speed;
    float offset;

    void Update()
    {

        if (offset > 1f)
        {
            offset = 0;
        }
        offset = offset + speed;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0,offset));

    }
 }
