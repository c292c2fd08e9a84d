/*
 * Runs one level of the car-dodging game. Start scales the road scroll speed, car speeds,
 * countdown and spawn gap from Shared.gameLevel. ManageCars then sends up to 71 cars from two
 * fixed pools, each driven by its own MoveCar coroutine. FixedUpdate raises or lowers those same
 * speed fields while input is held or released, so moving cars and later spawns both follow it,
 * and it counts the timer down once per second. ManageCars stops when a collision sets
 * Shared.gameState below zero, when the cars run out, or when the timer reaches 1. It then shows
 * the result, saves the unlocked level on a pass, and reloads scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CarManager : MonoBehaviour
{
	static bool bost = false;

	/// <summary>
	/// Lanes one and two take cars from carArray1, and lanes three and four from carArray2. MoveCar
	/// picks the pool by comparing against these exact values.
	/// </summary>
	static class lane          // lane x positions
	{
		public const float one = -1.85f;
		public const float two = -0.7f;
		public const float three = 0.7f;
		public const float four = 1.85f;


	};



	public GameObject[] carArray1;
	public GameObject[] carArray2;
	/// <summary>
	/// An entry is true while that pool slot may be sent again. MoveCar clears it for the whole
	/// trip.
	/// </summary>
	private bool[] freeCar1;
	private bool[] freeCar2;
	public GameObject Text2;
	public GameObject LevelTxt;
	public GameObject levelComplete;
	public GameObject levelFailed;
	public GameObject carCounter;
	public GameObject levelStart;
	float roadSpeed;
	float xPosition;
	float road1Speed = 0.015f;
	float road2Speed = 0.05f;
	/// <summary>
	/// Seconds ManageCars waits between spawns.
	/// </summary>
	float time = 2.5f;
	float roadSpeedMin = 0.001f;
	/// <summary>
	/// The cap is checked before each increase, so speed can overshoot it by less than one factor.
	/// From level 8 the starting speed of 0.0066 is already above the cap, so boosting adds
	/// nothing.
	/// </summary>
	float roadSpeedMax = .006f;
	float roadSpeedFactor = 0.0008f;
	float road1SpeedFactor = 0.01f;
	float road2SpeedFactor = 0.04f;
	float timeFactor = 0.15f;
	/// <summary>
	/// Seconds left on the countdown. It loses 5 per level above 1.
	/// </summary>
	float timer = 99;
	float timerTemp = 0;
	int gameCars = 70;

	void Start()
	{
		levelComplete = GameObject.FindGameObjectWithTag("levelComplete");
		levelFailed = GameObject.FindGameObjectWithTag("levelFailed");
		levelStart = GameObject.FindGameObjectWithTag("levelStart");

		NGUITools.SetActive(levelComplete, false);
		NGUITools.SetActive(levelFailed, false);
		if (Shared.gameLevel >= 6)
		{
			timeFactor = 0.2f;

		}
		carCounter.GetComponent<UILabel>().text = "0";
		roadSpeed = 0.001f;


		LevelTxt.GetComponent<UILabel>().text = "1";
		// Each level above 1 adds one step of every factor. For level 3: roadSpeed = 0.001 +
		// 2*0.0008 = 0.0026, timer = 89, time = 2.5 - 0.3 = 2.2, and roadSpeedMin matches the
		// starting roadSpeed.
		for (int i = 2; i <= Shared.gameLevel; i++)
		{
			LevelTxt.GetComponent<UILabel>().text = "" + i;
			roadSpeed = roadSpeed + roadSpeedFactor;
			road1Speed = road1Speed + road1SpeedFactor;
			road2Speed = road2Speed + road2SpeedFactor;
			timer = timer - 5;
			time = time - timeFactor;
			roadSpeedMin += roadSpeedFactor;
		}
		Text2.GetComponent<UILabel>().text = timer + "";
		GameObject.FindGameObjectWithTag("Road").GetComponent<RoadScroller>().speed = roadSpeed;


		freeCar1 = new bool[carArray1.Length];
		freeCar2 = new bool[carArray2.Length];

		// carArray2 is indexed by carArray1's length, and ManageCars uses indexes 0 to 7. Both
		// arrays therefore need at least that many cars, and carArray2 at least as many as
		// carArray1.
		for (int k = 0; k < carArray1.Length; k++)
		{
			carArray1[k].transform.position = new Vector2(xPosition, 7.5f);
			carArray2[k].transform.position = new Vector2(xPosition, 7.5f);

			freeCar1[k] = true;
			freeCar2[k] = true;
		}
		StartCoroutine(ManageCars());
		// gameSound must be true before playJumpSound starts, or its loop exits at once.
		Shared.gameSound = true;
		StartCoroutine(GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundScript>().playJumpSound());
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<EngineSound>().PlaySound();
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen("Playing game " + Shared.gameLevel);
		}


	}

	void FixedUpdate()
	{



		if (Shared.gameState == 1)
		{
			if (Input.GetMouseButtonDown(0) || Input.anyKeyDown || Input.GetMouseButton(0))
			{


				bost = true;
				GameObject.FindGameObjectWithTag("SoundManager").GetComponent<EngineSound>().PitchUp();
				// Each held fixed step adds one factor. At level 1 it takes 7 steps to pass the
				// cap (0.001 + 7*0.0008 = 0.0066), which leaves the spawn gap at 2.5 - 7*0.15 =
				// 1.45 seconds.
				if (roadSpeed < roadSpeedMax)
				{
					roadSpeed = roadSpeed + roadSpeedFactor;
					GameObject.FindGameObjectWithTag("Road").GetComponent<RoadScroller>().speed = roadSpeed;
					road1Speed = road1Speed + road1SpeedFactor;
					road2Speed = road2Speed + road2SpeedFactor;
					time -= timeFactor;

				}

			}
			else
			{
				// On release, speed falls one factor per step until it reaches roadSpeedMin, the
				// level's starting speed. The spawn gap grows back by the same amount.
				if (roadSpeed > roadSpeedMin)
				{
					GameObject.FindGameObjectWithTag("SoundManager").GetComponent<EngineSound>().PitchDown();
					roadSpeed = roadSpeed - roadSpeedFactor;
					GameObject.FindGameObjectWithTag("Road").GetComponent<RoadScroller>().speed = roadSpeed;
					road1Speed = road1Speed - road1SpeedFactor;
					road2Speed = road2Speed - road2SpeedFactor;
					time += timeFactor;
				}
			}


			// Inside FixedUpdate, Time.deltaTime is the fixed step. Resetting to 0, rather than
			// subtracting 1, drops any remainder above one second.
			timerTemp += Time.deltaTime;


			if (timerTemp >= 1)
			{
				timerTemp = 0;

				timer--;
				Text2.GetComponent<UILabel>().text = timer + "";
			}
		}
	}



	IEnumerator ManageCars()          // coroutine that starts another coroutine
	{
		int i, j, k;

		// The state stays below 1 for this first second, so boosting and the countdown wait until
		// the start panel hides.
		yield return new WaitForSeconds(1f);
		NGUITools.SetActive(levelStart, false);
		Shared.gameState = 1;

		float tempLane = 0;
		for (j = 0, k = 0, i = 0; Shared.gameState >= 0 && i <= gameCars && timer > 1; )
		{

			// The int overload returns a value from 2 to 24 inclusive.
			tempLane = UnityEngine.Random.Range(2, 25);

			yield return new WaitForSeconds(time);

			// Each pool is cycled through indexes 0 to 7.
			if (j == 8)             // wraparound circular buffer
			{
				j = 0;
			}

			if (k == 8)             // wraparound circular buffer
			{
				k = 0;
			}
			// Because i rises on every pass, this shortens the gap by 0.05 seconds exactly once.
			if (i == 25 && Shared.gameLevel > 1)
			{
				time -= 0.05f;
			}


			// Waits while the next car of either pool is still on the road, so no car is sent twice.
			while (!freeCar1[j] || !freeCar2[k])
			{
				yield return null;
			}
			// The 23 possible values split this way: 5, 10, 13, 15, 17 and 20 go to lane two; 4,
			// 8, 12, 16 and 24 to lane three; 3, 6, 9, 18 and 21 to lane four; the remaining seven
			// to lane one.
			if (tempLane % 5 == 0 || tempLane == 17 || tempLane == 13)
			{

				StartCoroutine(MoveCar(j, road1Speed, lane.two));

				j++;
			}
			else if (tempLane % 4 == 0)
			{


				StartCoroutine(MoveCar(k, road2Speed, lane.three));
				k++;
			}
			else if (tempLane % 3 == 0)
			{

				StartCoroutine(MoveCar(k, road2Speed, lane.four));
				k++;
			}
			else
			{
				StartCoroutine(MoveCar(j, road1Speed, lane.one));
				j++;

			}


			// The label shows the count before this car is added.
			carCounter.GetComponent<UILabel>().text = i + "";
			i++;
		}
		Debug.Log(" ok ");
		// When a collision ended the loop with cars left and time above 1, neither branch runs,
		// and the game-over slide started by PlayerController stays on screen.
		if (i >= gameCars && timer >= 0)
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("level " + Shared.gameLevel + " Passed");
			}

			Shared.gameState = -1;
			yield return new WaitForSeconds(.1f);
			NGUITools.SetActive(levelComplete, true);

			yield return new WaitForSeconds(3f);
			NGUITools.SetActive(levelComplete, false);
			Shared.gameState = 1;
			Shared.gameLevel++;

			// The stored level is only ever raised, so replaying an earlier level keeps later
			// unlocks.
			if (Shared.gameLevel > FileHandling.FileIO.GetInt("Level", 1))
			{
				FileHandling.FileIO.SetInt("Level", Shared.gameLevel);
				FileHandling.FileIO.Flush();
			}
			Application.LoadLevel(1);

		}
		else if (timer <= 1)
		{
			GoogleMobileAdsPlugin.ShowInterstitial();
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("level " + Shared.gameLevel + " Failed");
			}
			Shared.gameState = -1;
			yield return new WaitForSeconds(.1f);
			NGUITools.SetActive(levelFailed, true);

			yield return new WaitForSeconds(3f);
			NGUITools.SetActive(levelFailed, false);
			Shared.gameState = 1;
			Application.LoadLevel(1);


		}

		yield return new WaitForSeconds(.02f);
	}

	/// <summary>
	/// Speed is read from the road1Speed and road2Speed fields on every step, so boosting changes
	/// cars already on the road. WaitForSeconds resumes at most once per frame, so the step rate
	/// follows the frame rate. The slot is marked free again when the step limit or y of -7.5 is
	/// reached. The car stays where it stopped until it is placed at y 7.5 again.
	/// </summary>
	IEnumerator MoveCar(int carIndex, float carSpeed, float carXposition)
	{
		// Exact float compare against the lane constants picks the pool.
		if (carXposition == lane.three || carXposition == lane.four)
		{
			carArray2[carIndex].transform.position = new Vector2(carXposition, 7.5f);
			freeCar2[carIndex] = false;
			for (int i = 0; i < 500 && carArray2[carIndex].transform.position.y > -7.5f; i++)
			{
				yield return new WaitForSeconds(.002f);

				// Pool-2 cars move along positive local y. Pool-1 cars, below, move along negative
				// local y.
				carArray2[carIndex].transform.Translate(new Vector2(0, road2Speed));
			}
			freeCar2[carIndex] = true;
		}
		else
		{
			carArray1[carIndex].transform.position = new Vector2(carXposition, 7.5f);
			freeCar1[carIndex] = false;
			for (int i = 0; i < 1000 && carArray1[carIndex].transform.position.y > -7.5f; i++)
			{
				yield return new WaitForSeconds(.002f);


				carArray1[carIndex].transform.Translate(new Vector2(0, road1Speed * -1));
			}
			freeCar1[carIndex] = true;

		}
	}
}
