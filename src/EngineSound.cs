/*
 * Plays a looping engine sound whose pitch glides between 0.5 and 1.5. PitchUp and PitchDown only
 * set a direction flag, and Update moves the pitch 0.02 per frame toward that end. A full sweep
 * therefore takes 50 frames. The pitch is applied before each step, so the audible value lags the
 * stored one by a frame.
 */
using UnityEngine;



public class EngineSound: MonoBehaviour {
    bool up = false;
    float pit = 0.5f;
    float lowPitch = 0.5f;
    float highPitch = 1.5f;
    float changeFactor = 0.02f;

    void Awake()
    {
        pit = lowPitch;
        up = false;
        gameObject.GetComponent<AudioSource>().loop = true;
        gameObject.GetComponent<AudioSource>().pitch = pit;

    }

    public void PlaySound()
    {
        // Every start resets to the low pitch and the rising flag is cleared, so a replay never
        // begins at a boosted pitch.
        pit = lowPitch;
        up = false;
        gameObject.GetComponent<AudioSource>().loop = true;
        gameObject.GetComponent<AudioSource>().pitch = pit;
        gameObject.GetComponent<AudioSource>().Play();


    }
    public void StopSound()
    {

        gameObject.GetComponent<AudioSource>().loop = false;
        gameObject.GetComponent<AudioSource>().Stop();

    }

    public void PitchUp()
    {
        up = true;
    }
    public void PitchDown()
    {
        up = false;
    }
    void Update()
    {
        gameObject.GetComponent<AudioSource>().pitch = pit;

        Debug.Log(pit);

        if (up && pit < highPitch)
        {
            pit += changeFactor;

        }
        else
        {
            if (!up && pit > lowPitch)
            {
                pit -= changeFactor;

            }
        }
    }


}
