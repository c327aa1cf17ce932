// Stand-in for the PlayMaker plug-in's state machine: it logs the events it is sent.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public void SendEvent(string fsmEventName)
    {
        Debug.Log("fsm: " + name + " got " + fsmEventName);
    }
}
