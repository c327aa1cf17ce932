/*
 * Persists global mute, volume and vibration in PlayerPrefs and announces changes. Each static
 * setter writes through SetPref, which saves only when the value differs from the stored one; only
 * then does the setter raise the static C# event and each enabled component's UnityEvent. Instance
 * wrapper properties forward to the static settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameOptions : MonoBehaviour
{
	#region Variables
	#region Public Event Variables
	public static event Action<bool> On_GlobalMuteChange;
	public static event Action<float> On_GlobalVolumeChange;
	public static event Action<bool> On_VibrationChange;

	/// <summary>
	/// Enabled components, filled by OnEnable and emptied by OnDisable and OnDestroy; setters walk
	/// it to invoke each component's UnityEvent.
	/// </summary>
	private static List<GameOptions> _instances = new List<GameOptions>();
	#endregion Public Event Variables

	#region Private vars
	public UnityEventBool OnGlobalMuteChange;
	public UnityEventFloat OnGlobalVolumeChange;
	public UnityEventBool OnVibrationChange;

	public static bool GlobalMute  //mute all sounds/music
	{
		get { return GetPrefBool(Option.GlobalMute); }
		set
		{
			// An unchanged value returns here, so no event fires and nothing is saved.
			if (!SetPref(Option.GlobalMute, value)) return;
			if (On_GlobalMuteChange != null)
				On_GlobalMuteChange(value);
			_instances.ForEach(instance => instance.OnGlobalMuteChange.Invoke(value));
		}
	}

	public bool GlobalMuteWrapper
	{
		get { return GlobalMute; }
		set { GlobalMute = value; }
	}

	public static float GlobalVolume  //volume of all sounds/music
	{
		get { return GetPrefFloat(Option.GlobalVolume); }
		set
		{
			if (!SetPref(Option.GlobalVolume, value)) return;
			if (On_GlobalVolumeChange != null)
				On_GlobalVolumeChange(value);
			_instances.ForEach(instance => instance.OnGlobalVolumeChange.Invoke(value));
		}
	}

	public float GlobalVolumeWrapper
	{
		get { return GlobalVolume; }
		set { GlobalVolume = value; }
	}

	public static bool Vibration  //vibration on/off
	{
		get { return GetPrefBool(Option.Vibration); }
		set
		{
			if (!SetPref(Option.Vibration, value)) return;
			if (On_VibrationChange != null)
				On_VibrationChange(value);
			_instances.ForEach(instance => instance.OnVibrationChange.Invoke(value));
		}
	}

	public bool VibrationWrapper
	{
		get { return Vibration; }
		set { Vibration = value; }
	}
	#endregion Private vars
	#endregion Variables

	#region Private Methods
	/// <summary>
	/// Member names become the PlayerPrefs keys, so renaming a member loses its stored value.
	/// </summary>
	private enum Option
	{
		GlobalMute,
		GlobalVolume,
		Vibration
	}

	private static bool SetPref(Option option, int value)
	{
		if (GetPrefInt(option) == value) return false;
		PlayerPrefs.SetInt(option.ToString(), value);
		SaveSettings();
		return true;
	}

	/// <summary>
	/// Writes 1 or 0; since a missing key reads as false, setting false on a fresh install writes
	/// nothing.
	/// </summary>
	private static bool SetPref(Option option, bool value)
	{
		if (GetPrefBool(option) == value) return false;
		PlayerPrefs.SetInt(option.ToString(), value ? 1 : 0);
		SaveSettings();
		return true;
	}

	/// <summary>
	/// No nonzero float difference is below Single.Epsilon, so this counts as unchanged only on
	/// exact equality: 0.5 then 0.50001 is written, and setting 1 with no stored volume is not.
	/// </summary>
	private static bool SetPref(Option option, float value)
	{
		if (Math.Abs(GetPrefFloat(option) - value) < Single.Epsilon) return false;  // Double comparison fails because unity doesnt have Double value in pref
		PlayerPrefs.SetFloat(option.ToString(), value);
		SaveSettings();
		return true;
	}

	private static bool SetPref(Option option, string value)
	{
		if (GetPrefString(option) == value) return false;
		PlayerPrefs.SetString(option.ToString(), value);
		SaveSettings();
		return true;
	}

	private static int GetPrefInt(Option option)
	{
		// A missing key reads as 0, so mute and vibration default to off.
		return PlayerPrefs.GetInt(option.ToString());
	}

	private static bool GetPrefBool(Option option)
	{
		// Only a stored 1 reads as true; any other integer reads as false.
		return PlayerPrefs.GetInt(option.ToString()) == 1;
	}

	private static float GetPrefFloat(Option option)
	{
		// A missing volume reads as 1, full volume.
		return PlayerPrefs.GetFloat(option.ToString(), 1f);
	}

	private static string GetPrefString(Option option)
	{
		return PlayerPrefs.GetString(option.ToString());
	}

	public static void SaveSettings()
	{
		PlayerPrefs.Save();
	}
	#endregion Private Methods

	#region Unity Methods
	private void OnEnable()
	{
		_instances.Add(this);
	}

	private void OnDisable()
	{
		_instances.Remove(this);
	}

	private void OnDestroy()
	{
		// If OnDisable already removed this component, Remove finds nothing and leaves the list as
		// is.
		_instances.Remove(this);
	}
	#endregion Unity Methods
}
