/*
 * Drives AudioListener.volume from the stored volume, applying it at Start and after each scene
 * load, then following GameOptions change events until destroyed.
 */
using UnityEngine;

public class GlobalVolumeController : MonoBehaviour
{
	#region Unity methods

	private void Start()
	{
		Volume = GameOptions.GlobalVolume;
		GameOptions.On_GlobalVolumeChange += On_GlobalVolumeChange;
		GameOptions.On_GlobalMuteChange += On_GlobalMuteChange;
		// Surviving scene loads keeps these subscriptions live; OnDestroy removes them.
		DontDestroyOnLoad(this);
	}

	private void OnDestroy()
	{
		GameOptions.On_GlobalVolumeChange -= On_GlobalVolumeChange;
		GameOptions.On_GlobalMuteChange -= On_GlobalMuteChange;
	}

	void OnLevelWasLoaded()
	{
		Volume = GameOptions.GlobalVolume;
	}
	#endregion

	#region Event Handlers

	private void On_GlobalVolumeChange(float volume)
	{
		Volume = volume;
	}

	private void On_GlobalMuteChange(bool mute)
	{
		// The volume setter chooses zero while muted, else this stored volume.
		Volume = GameOptions.GlobalVolume;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Muting silences the listener whatever the volume.
	/// </summary>
	private float Volume
	{
		set
		{
			AudioListener.volume = GameOptions.GlobalMute ? 0 : value;
		}
	}
	#endregion
}
