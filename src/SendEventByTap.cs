/*
 * While enabled, forwards every EasyTouch simple tap to the assigned PlayMaker FSM as the event
 * named in Event.
 */
using UnityEngine;

public class SendEventByTap : MonoBehaviour
{
	public PlayMakerFSM Fsm;
	public string Event;

	private void OnEnable()
	{
		EasyTouch.On_SimpleTap += OnSimpleTap;
	}

	private void OnDisable()
	{
		EasyTouch.On_SimpleTap -= OnSimpleTap;
	}

	private void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= OnSimpleTap;
	}

	private void OnSimpleTap(Gesture gesture)
	{
		Fsm.SendEvent(Event);
	}
}
