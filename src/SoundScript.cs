/*
 * Coroutines that play clips through the attached AudioSource. playFireSound plays once and lasts
 * as long as its clip. playJumpSound repeats back to back while Shared.gameSound is true. The flag
 * is checked only between plays, so a clip that has started always finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SoundScript : MonoBehaviour
{

	public AudioClip fireSound;
	public AudioClip jumpSound;

	public IEnumerator playFireSound()
	{

		GetComponent<AudioSource>().PlayOneShot(fireSound);
		yield return new WaitForSeconds(fireSound.length);


	}

	public IEnumerator playJumpSound()
	{
		while (Shared.gameSound)
		{
			GetComponent<AudioSource>().PlayOneShot(jumpSound);
			yield return new WaitForSeconds(jumpSound.length);
		}


	}

}
