/*
 * A component with start, game-over and static boost and distance hooks, all of whose bodies are
 * empty.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {

    void Start()
    {


    }

	void GameStart()
	{

		

	}

	void GameOver()
	{
		
	}

	public static void SetBoosts(int boosts)
	{

	}

	public static void SetDistance(float distance)
	{

	}


}
