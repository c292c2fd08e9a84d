/*
 * Each fixed step, while Shared.gameState is at least 0, steers the player from the device's
 * sideways tilt and shows the warning panel whenever the player is at x of 0 or more. Tilt within
 * 0.005 of zero straightens the car instead of pushing it.
 */
using UnityEngine;


public class GameController : MonoBehaviour
{

    public GameObject Player;
    public GameObject WarningPanel;

    public void gameStart()
    {

    }

    public void gameEnd()
    {

    }


    // Use this for initialization
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        // The tag is looked up exactly as written, so the scene's panel must carry that tag.
        WarningPanel = GameObject.FindGameObjectWithTag("WaringPanel");
        NGUITools.SetActive(WarningPanel, false);
    }

    void FixedUpdate()
    {
        if (Shared.gameState >= 0)
        {
            if (Player.transform.position.x >= 0f) {
                NGUITools.SetActive(WarningPanel, true);
            }
            else
            {
                NGUITools.SetActive(WarningPanel, false);
            }


            // For example, a tilt of -0.3 calls moveLeft(-0.3), which gives a force of -0.06 and a
            // tilt of +6 degrees.
            if (Input.acceleration.x < -0.005f)
            {
                Player.GetComponent<PlayerController>().moveLeft(Input.acceleration.x);
            }
            else if (Input.acceleration.x > 0.005f)
            {
                Player.GetComponent<PlayerController>().moveRight(Input.acceleration.x);
            }
            else
            {
                Player.GetComponent<PlayerController>().resetRotation();
            }
        }


    }
}
