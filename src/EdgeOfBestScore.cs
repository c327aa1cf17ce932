/*
 * Removes its own game object whenever the game-play restart hook fires.
 */
using UnityEngine;

public class EdgeOfBestScore : GamePlayElement
{
	
	protected override void OnRestart ()
	{
		Destroy(gameObject);
	}
}
