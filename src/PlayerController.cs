/*
 * Controls the player car. It places the car at start, pushes it sideways with physics force, and
 * tilts it by the input's sign. It tracks whether an interstitial ad has arrived through an event
 * that is subscribed while the object is enabled. A collision during play shows the ad if one is
 * ready, swaps the engine sound for the crash sound, ends the run, and slides the game-over panel
 * in while the car sinks.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public AudioClip smashSound;
    public float xForce = 0.20f;
    private bool Inters;
    // Use this for initialization
    void Start()
    {
        // An x of -0.7 matches lane two in CarManager.
        transform.position = new Vector2(-0.7f, -3.5f);

        Inters = false;
        GoogleMobileAdsPlugin.CreateInterstitial("YOUR_AD_UNIT_ID");
        GoogleMobileAdsPlugin.RequestInterstitial(true);
    }

    void OnEnable()
    {
        GoogleMobileAdsPlugin.InterstitialReceivedAd += HandleReceivedAd;
    }

    // Unregister to make sure there are no unneeded callbacks.
    void OnDisable()
    {
        GoogleMobileAdsPlugin.InterstitialReceivedAd -= HandleReceivedAd;
    }

    public void HandleReceivedAd()
    {
        // Set only by the ad event; nothing here clears it again.
        Inters = true; 
    }

    public void moveLeft(float speed)
    {
        // The force uses the absolute value, so the direction comes from which method is called.
        // The tilt of -speed*20 degrees uses the sign as passed.
        float tempSpeed = Mathf.Abs(speed * xForce);
        GetComponent<Rigidbody>().AddForce(new Vector2(-tempSpeed, 0));
        transform.localRotation = Quaternion.Euler(0f, 0f, -speed * 20f);
    }
    public void moveRight(float speed)
    {
        float tempSpeed = Mathf.Abs(speed * xForce);
        GetComponent<Rigidbody>().AddForce(new Vector2(tempSpeed, 0));
        transform.localRotation = Quaternion.Euler(0f, 0f, -speed * 20f);
    }

    public void resetRotation()
    {
        transform.localRotation = Quaternion.Euler(0, 0, 0);
    }


    /// <summary>
    /// Trigger contacts are only logged. Only OnCollisionEnter ends the run.
    /// </summary>
    void OnTriggerEnter(Collider Enemy)
    {
        Debug.Log("ll");

    }
    /// <summary>
    /// A collision during the run ends it: gameState -1 halts spawning and input, and gameSound false
    /// ends the jump-sound loop. Once the run has ended, a collision does nothing.
    /// </summary>
    void OnCollisionEnter(Collision Enemy)
    {
        if (Shared.gameState < 0)
        {
            return;
        }
        if (Inters)
        {
            GoogleMobileAdsPlugin.ShowInterstitial();
        
        }

        GameObject.FindGameObjectWithTag("SoundManager").GetComponent<EngineSound>().StopSound();
        // The coroutine runs on this component, and it lasts as long as the crash clip.
        StartCoroutine(GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundScript>().playFireSound());
        Debug.Log(" collision Enter");
        Shared.gameState = -1;
        Shared.gameSound = false;
        // The game-over panel slides to its parent's origin over 2 seconds.
        iTween.MoveTo(GameObject.FindGameObjectWithTag("GameOverPanel"), iTween.Hash("position", new Vector3(0, 0, 0), "time", 2f, "islocal", true));

        // The car keeps its x and sinks to a local y of -7 over 3 seconds.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(gameObject.transform.position.x , -7f, 0.0f), "time", 3f, "islocal", true));

    }
}
