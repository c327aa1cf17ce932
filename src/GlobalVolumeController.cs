using UnityEngine;

public class GlobalVolumeController : MonoBehaviour
{
	#region Unity methods

	private void Start()
	{
		Volume = GameOptions.GlobalVolume;
		DontDestroyOnLoad(this);
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Reapplies the stored volume after every scene load, since this object survives loads.
	/// </summary>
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
	#endregion

	#region Methods

	private float Volume
	{
		set
		{
			AudioListener.volume = value;
		}
	}
	#endregion
}
