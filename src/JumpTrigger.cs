using UnityEngine;

/// <summary>
/// Holds no behaviour; any trigger handling lives outside this class.
/// </summary>
public class JumpTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
