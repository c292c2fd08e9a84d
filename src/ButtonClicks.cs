/*
 * One component sits on many NGUI widgets, and each widget's GameObject name picks what it does.
 * In Start, the object named PanelLevel stores itself in the static field and hides. Each level
 * button compares its number with the saved unlocked level and shows a lock sprite if that number
 * is higher. In OnClick, the name decides whether to steer the player, open the level panel, load
 * a scene, or open a store page. Level buttons set Shared.gameLevel before loading scene 1, and
 * that scene reads it when it starts.
 */
using System;
using UnityEngine;

public class ButtonClicks : MonoBehaviour
{

	/// <summary>
	/// The field is static, so the BTNPlay instance can reach the panel that a different instance
	/// registered in its own Start.
	/// </summary>
	static GameObject levelPanel;

	void Start()
	{
		if (gameObject.name.Equals("PanelLevel"))
		{
			levelPanel = gameObject;
			NGUITools.SetActive(gameObject, false);

		}
		else if (gameObject.name.Equals("Level2"))
		{
			// The saved "Level" value is the highest unlocked level, and it defaults to 1. For
			// example, a stored 3 leaves Level2 and Level3 open and locks Level4 through Level9.
			// Level1 is never locked.
			if (FileHandling.FileIO.GetInt("Level", 1) < 2)
			{
				// Both the button's resting sprite and the sprite shown now are set, so the lock
				// appears at once and stays.
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}

		}
		else if (gameObject.name.Equals("Level3"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 3)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}

		else if (gameObject.name.Equals("Level4"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 4)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}

		else if (gameObject.name.Equals("Level5"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 5)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}

		else if (gameObject.name.Equals("Level6"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 6)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}

		else if (gameObject.name.Equals("Level7"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 7)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}

		}
		else if (gameObject.name.Equals("Level8"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 8)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}
		else if (gameObject.name.Equals("Level9"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) < 9)
			{
				gameObject.GetComponent<UIImageButton>().normalSprite = "lock";
				gameObject.GetComponent<UIImageButton>().target.spriteName = "lock";
			}
		}

	}

	void OnClick()
	{
		if (gameObject.name.Equals("BTNLeft"))
		{
			// moveLeft uses the absolute value for the force and the sign for the tilt. Here -1
			// gives a force of -0.2 and a tilt of +20 degrees.
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().moveLeft(-1);
		}
		else if (gameObject.name.Equals("BTNRight"))
		{
			// Passing 1 gives a force of +0.2 and a tilt of -20 degrees.
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().moveRight(1);
		}
		else if (gameObject.name.Equals("BTNPlay"))
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("PlayBTN Clicked");
			}
			// Relies on the PanelLevel object having started already; otherwise levelPanel is null.
			NGUITools.SetActive(levelPanel, true);

		}
		else if (gameObject.name.Equals("BTNMenu"))
		{
			// Scene 0 is the first scene in the build list. BTNReplay reloads scene 1 with
			// Shared.gameLevel unchanged, so the same level restarts.
			Application.LoadLevel(0);

		}
		else if (gameObject.name.Equals("BTNReplay"))
		{
			Application.LoadLevel(1);

		}
		else if (gameObject.name.Equals("Level1"))
		{
			// Shared.gameLevel is static, so it survives the scene load, and CarManager.Start
			// scales the level from it.
			Shared.gameLevel = 1;
			Application.LoadLevel(1);
		}

		else if (gameObject.name.Equals("Level2"))
		{
			// The unlock check runs again on click, so a locked button does nothing even though it
			// still receives clicks.
			if (FileHandling.FileIO.GetInt("Level", 1) >= 2)
			{
				Shared.gameLevel = 2;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level3"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 3)
			{
				Shared.gameLevel = 3;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level4"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 4)
			{
				Shared.gameLevel = 4;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level5"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 5)
			{
				Shared.gameLevel = 5;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level6"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 6)
			{
				Shared.gameLevel = 6;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level7"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 7)
			{
				Shared.gameLevel = 7;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level8"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 8)
			{
				Shared.gameLevel = 8;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("Level9"))
		{
			if (FileHandling.FileIO.GetInt("Level", 1) >= 9)
			{
				Shared.gameLevel = 9;
				Application.LoadLevel(1);
			}
		}
		else if (gameObject.name.Equals("RateUs"))
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
			// The analytics event is logged only when an analytics instance exists; the store page
			// opens either way.
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("Rate Us Clicked");
			}
		}
		else if (gameObject.name.Equals("MoreBTN"))
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames");
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogScreen("More Games Clicked");
			}
		}

	}

}
