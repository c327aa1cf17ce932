/*
 * Starts the infinity level through LevelManager when clicked.
 */
using UnityEngine;

public class StartButton : MonoBehaviour {

	public void OnClick()
	{
		Singleton<LevelManager>.Instance.StartLevel(Singleton<LevelManager>.Instance.InfinityLevel);
	}
}
