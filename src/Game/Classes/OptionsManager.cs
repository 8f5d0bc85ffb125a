/*
 * Keeps player options in the user profile's key/value storage and applies each one to the engine
 * as it is set. Volumes go to audio mixers, the cursor texture is swapped, and fullscreen,
 * resolution and display choices go to Screen and PlayerPrefs. Each option is a static property
 * with an option attribute, and GetPossibleOptions finds these by reflection to build bindings.
 * LoadOptions needs the config database and the profile in place. On a first run it writes
 * defaults; otherwise it assigns each property to itself so its setter reapplies the stored value,
 * and then command-line flags override. Setters only write storage, and nothing persists until
 * SaveOptions or Save runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using Game.Services;
using Game.UI.Controllers;

namespace Game.Classes
{

public static class OptionsManager
{
	/// <summary>
	/// Raised by the Fullscreen setter with the fullscreen state actually applied, which can be
	/// true even when windowed mode was requested.
	/// </summary>
	public static event Action<bool> FullscreenChanged;

	public static bool isLoaded = false;
	public static bool isTestMode = false; // hides some stuff, e.g. tutorial controller option

	[VolumeOption("_OPTIONS_C_GAME", "_MUSIC_VOLUME")]
	public static float MusicVolume
	{
		get { return UserProfileManager.GetStorageFloat("music_volume"); }
		set { UserProfileManager.storage["music_volume"] = value;
			// The 0–100 value is scaled to 0–1 and mapped to decibels: 70 becomes 0.7, then -80 +
			// 0.7 * 90 = -17 dB.
			Game.Services.SoundManager.GetInstance().musicMixer.audioMixer.SetFloat("MusicVolume", PreprocessVolume(value / 100));
		}
	}

	[VolumeOption("_OPTIONS_C_GAME", "_COMMON_VOLUME")]
	public static float CommonVolume
	{
		get { return UserProfileManager.GetStorageFloat("common_volume"); }
		// Only stored; no mixer parameter is set from this value here.
		set { UserProfileManager.storage["common_volume"] = value; }
	}

	[VolumeOption("_OPTIONS_C_GAME", "_SFX_VOLUME")]
	public static float SFXVolume
	{
		get { return UserProfileManager.GetStorageFloat("sfx_volume"); }
		set { UserProfileManager.storage["sfx_volume"] = value;
			Game.Services.SoundManager.GetInstance().musicMixer.audioMixer.SetFloat("SFXVolume", PreprocessVolume(value / 100));
		}
	}

	[BoolOption("_OPTIONS_C_GAME", "_SOUND_ENABLED")]
	public static bool SoundEnabled
	{
		// Reads true when the key has never been stored.
		get { return UserProfileManager.GetStorageBool("sound_enabled", true); }
		set { UserProfileManager.storage["sound_enabled"] = value;
			// Disabling forces both mixer groups to -80 dB; enabling re-runs the volume setters to
			// bring the stored levels back.
			if (!value){
				SoundManager.GetInstance().musicMixer.audioMixer.SetFloat("MusicVolume", -80);
				SoundManager.GetInstance().sfxMixer.audioMixer.SetFloat("SFXVolume", -80);
			}
			else
			{
				MusicVolume = MusicVolume;
				SFXVolume = SFXVolume;
			}
		}
	}

	[BoolOption("_OPTIONS_C_GAME", "_TUTORIAL_ENABLED")]
	public static bool Tutorial
	{
		set { UserProfileManager.storage["tutorial"] = value; }
		// Reads false in test mode whatever is stored, while the setter still stores the value
		// passed in.
		get { return UserProfileManager.GetStorageBool("tutorial", true) && !isTestMode; }
	}

	[BoolOption("_OPTIONS_C_GAME", "_SYSTEM_CURSOR")]
	public static bool SystemCursor
	{
		get { return UserProfileManager.GetStorageBool("systemcursor", false); }
		set
		{
			UserProfileManager.storage["systemcursor"] = value;
			if (value)
			{
				// A null texture puts back the operating system's cursor.
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}
			else
			{
				// Loads the custom cursor texture from Resources on each assignment.
				Cursor.SetCursor(Resources.Load("Cursor/mouse_cursor_small") as Texture2D, new Vector2(0.1f, 0.88f), CursorMode.Auto);
			}
		}
	}

	/// <summary>
	/// Shows the custom cursor only while the window has focus and SystemCursor is off; otherwise
	/// the default cursor is set with a zero hotspot.
	/// </summary>
	public static void AutoSetCursor(bool hasFocus)
	{
		Texture2D resource = (hasFocus && !SystemCursor) ? (Resources.Load("Cursor/mouse_cursor_small") as Texture2D) : null;
		Cursor.SetCursor(resource, (hasFocus && !SystemCursor) ? new Vector2(0.1f, 0.88f) : Vector2.zero, CursorMode.Auto);
	}

	[FullscreenOption("_OPTIONS_C_VIDEO", "_OPTION_FULLSCREEN")]
	public static bool Fullscreen
	{
		// Reads true when never stored.
		get { return UserProfileManager.GetStorageBool("Fullscreen", true); }
		set
		{
			// auto adjust window size
			Resolution currResolution = Screen.currentResolution;
			// The windowed size comes from the global config section, falling back to 1280x720
			// when the section or its keys are missing.
			IniSectionAccessor section = ConfigDatabase.instance.GetSection("globalsettings", "global");
			int width = section == null ? 1280 : section.GetInt("window.width", 1280);
			int height = section == null ? 720 : section.GetInt("window.height", 720);

			// Windowed mode uses the configured size only in each dimension where the monitor is
			// at least that big; fullscreen keeps the monitor size. Example with config 1280x720:
			// on a 1920x1080 monitor, value false gives 1280x720 windowed. On a 1024x768 monitor,
			// 1024 < 1280, so the size becomes 1024x720 and the fullscreen flag is forced true.
			int resWidth = !value && currResolution.width >= width ? width : currResolution.width;
			int resHeight = !value && currResolution.height >= height ? height : currResolution.height;
			Screen.SetResolution(resWidth, resHeight, (value || currResolution.width < width || currResolution.height < height));
			if (FullscreenChanged != null)
			{
				FullscreenChanged(value || currResolution.width < width || currResolution.height < height);
			}
			// The stored value is the effective state, so the forced case above is saved as
			// fullscreen.
			UserProfileManager.storage["Fullscreen"] = value || currResolution.width < width || currResolution.height < height;
		}
	}

	[DisplayOption("_OPTIONS_C_VIDEO", "_OPTION_DISPLAY")]
	public static int DisplayNumber
	{
		get { return UserProfileManager.GetStorageInt("DisplayNumber"); }
		set { UserProfileManager.storage["DisplayNumber"] = value; }
	}

	[ResolutionOption("_OPTIONS_C_VIDEO", "_OPTION_RESOLUTION")]
	public static string Resolution
	{
		get
		{
			var resolution = UserProfileManager.GetStorageString("Resolution");
			// Falls back to the current window size when nothing is stored.
			return string.IsNullOrEmpty(resolution) ? Screen.width + "x" + Screen.height : resolution;
		}
		set
		{
			// The value must be "WIDTHxHEIGHT"; int.Parse throws on any other shape before
			// anything is applied or stored, so a bad string never reaches the profile.
			string[] args = value.Split('x');
			int resWidth = int.Parse(args[0]);
			int resHeight = int.Parse(args[1]);
			// Keeps the present fullscreen mode; only the size changes.
			Screen.SetResolution(resWidth, resHeight, Screen.fullScreen);
			UserProfileManager.storage["Resolution"] = value;
		}
	}

	public static void ResetToDefaultOptions()
	{
		// Each assignment goes through its setter, so the defaults are applied to the engine as
		// well as stored. Fullscreen runs after Resolution, so its size adjustment comes last.
		MusicVolume = 70f;
		CommonVolume = 70f;
		SFXVolume = 70f;
		Resolution = Screen.width + "x" + Screen.height;
		Fullscreen = true;
		Tutorial = true;
		SoundEnabled = true;
		SystemCursor = false;
		DisplayNumber = 0;
	}

	public static void LoadOptions()
	{
		// The config database must exist before the Fullscreen setter reads its global section.
		if (ConfigDatabase.instance == null)
			ConfigDatabase.GetProjectInstance();

		// Called before storage is read; its return value is not used.
		UserProfileManager.GetInstance();

		// The marker key tells a first run, where defaults are written, apart from later runs,
		// where stored values are reapplied.
		if (UserProfileManager.storage.ContainsKey("options_initialized"))
		{
			MusicVolume = MusicVolume;
			CommonVolume = CommonVolume;
			SFXVolume = SFXVolume;
			// Resolution is not taken from storage; it is reset to the monitor's current
			// resolution.
			Resolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
			Fullscreen = Fullscreen;
			DisplayNumber = DisplayNumber;
			Tutorial = Tutorial;
			// SoundEnabled is reapplied after the volume setters, so a stored false mutes the
			// mixers they just set.
			SoundEnabled = SoundEnabled;
			SystemCursor = SystemCursor;
		}
		else
		{
			UserProfileManager.storage["options_initialized"] = true;
			ResetToDefaultOptions();
		}

		#region Command Line Arguments
		// Any argument starting with --display that is followed by an integer picks the display,
		// and --windowed forces windowed mode. Each is saved at once, and a non-numeric value
		// after --display is ignored.
		string[] args = Environment.GetCommandLineArgs();
		if (args != null)
		{
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i].StartsWith("--display") && i+1 < args.Length)
				{
					int display = 0;
					if (int.TryParse(args[i+1], out display))
					{
						DisplayNumber = display;
						UserProfileManager.GetInstance().Save();
					}
				}
				if (args[i] == "--windowed")
				{
					Fullscreen = false;
					UserProfileManager.GetInstance().Save();
				}
			}
		}
		#endregion

		// Set only after stored values and command-line overrides are all applied.
		isLoaded = true;
	}

	public static void SaveOptions()
	{
		UserProfileManager.GetInstance().Save();
	}
	#region Binding

	/// <summary>
	/// Walks the public static properties of this class and makes one binding per BaseOption
	/// attribute found, so a property with two such attributes gives two bindings. A null or empty
	/// tag returns every option; otherwise only those whose GetTag matches are returned. The order
	/// follows reflection's property order.
	/// </summary>
	public static OptionBinding[] GetPossibleOptions(string tag = null)
	{
		List<OptionBinding> options = new List<OptionBinding>();

		var type = typeof(OptionsManager);
		var optionsProperties = type.GetProperties(BindingFlags.Public | BindingFlags.Static);
		foreach (var optionProperty in optionsProperties)
		{
			var attributes = optionProperty.GetCustomAttributes(typeof(BaseOption), true);
			foreach (var attribute in attributes)
			{
				if (attribute is BaseOption
					&&
					(
						string.IsNullOrEmpty(tag) || tag == (attribute as BaseOption).GetTag()
					)
				)
				{
					options.Add(new OptionBinding(optionProperty, attribute as BaseOption, type));
				}
			}
		}
		return options.ToArray();
	}
	#endregion
	#region MultiScreen
	/// <summary>
	/// Acts only in fullscreen and when the index differs from the one in PlayerPrefs. It then
	/// records the index and sets the resolution to that display's native size, which the
	/// Resolution setter also stores. The index must be valid for Display.displays.
	/// </summary>
	public static void SetMonitorIndex(int newMonitorIndex)
	{
		if (PlayerPrefs.GetInt ("UnitySelectMonitor", 0) != newMonitorIndex && Fullscreen) //Only switch if not already selected
		{
			PlayerPrefs.SetInt("UnitySelectMonitor", newMonitorIndex);

			Display display = Display.displays[newMonitorIndex];
			int resWidth = display.systemWidth;
			int resHeight = display.systemHeight;

			Resolution = resWidth + "x" + resHeight;
		}
	}


	/// <summary>
	/// With two or more displays in fullscreen, hops to another display and back, each hop done
	/// through SwitchDisplay: idx 0 goes to 1 then 0, and any other idx goes to 0 then idx. The
	/// resolution read at the start is reassigned at the end, so the stored value ends where it
	/// began.
	/// </summary>
	public static IEnumerator FalloffSwitching(int idx)
	{
		yield return null;

		var storedResolution = Resolution;
		if (Display.displays.Length > 1 && Screen.fullScreen)
		{
			int switchIdx = idx != 0 ? 0 : 1;

			PlayerPrefs.SetInt("UnitySelectMonitor", switchIdx);

			Display display = Display.displays[switchIdx];
			int resWidth = display.systemWidth;
			int resHeight = display.systemHeight;
			Resolution = resWidth + "x" + resHeight;

			yield return SwitchDisplay(switchIdx);

			switchIdx = idx;

			PlayerPrefs.SetInt("UnitySelectMonitor", switchIdx);

			display = Display.displays[switchIdx];
			resWidth = display.systemWidth;
			resHeight = display.systemHeight;
			Resolution = resWidth + "x" + resHeight;

			yield return SwitchDisplay(switchIdx);

		}
		yield return null;

		Resolution = storedResolution;
	}

	/// <summary>
	/// Each yield null waits one frame, so the resolution steps one frame apart through the
	/// display's native size, then 1024x768, then the value read at the start. The last assignment
	/// also restores the stored Resolution.
	/// </summary>
	public static IEnumerator SwitchDisplay(int idx)
	{
		yield return null;
		yield return null;

		var storedResolution = Resolution;

		yield return null;

		Resolution = Display.displays[idx].systemWidth + "x" + Display.displays[idx].systemHeight;

		yield return null;

		Resolution = "1024x768";

		yield return null;

		Resolution = storedResolution;

		yield return null;
	}
	
	/// <summary>
	/// Linear map from 0–1 to the range -80 to +10 dB: 0 gives -80, 0.5 gives -35 and 1 gives 10.
	/// </summary>
	public static float PreprocessVolume(float volume)
	{
		int decibelRange = 90;
		return -80 + volume * decibelRange;
	}
	#endregion
}
}
