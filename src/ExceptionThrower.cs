/*
 * Two seconds after start, calls a static method of an Android Java class through Unity's Java
 * bridge.
 */
using UnityEngine;
public class ExceptionThrower : MonoBehaviour {

	// Use this for initialization
	void Start () {
			Invoke("CallNativeTest",2);
	}
	public bool crash(){
		return crash ();
	}
	void CallNativeTest(){
		AndroidJavaClass jc = new AndroidJavaClass ("com.example.untitled3.test");
				jc.CallStatic ("AS");
	}

}
