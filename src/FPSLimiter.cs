/*
 * Applies TragetFPS as the application frame rate once, at Start.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour {

	public int TragetFPS = 60;

	void Start () {
		Application.targetFrameRate = TragetFPS;
	}
}
