/*
 * Tests the static OptionsManager against the stub engine. Each test's constructor supplies a
 * fresh mixer, a sound manager, one 1920x1080 display and an emptied profile. The test then sets
 * options and reads back mixer levels, the screen, the cursor, PlayerPrefs or the profile file.
 * Because all of this state is static and shared, parallel runs are turned off. One test starts
 * the built Example program under mono to check that a run with --windowed --display 1 leaves
 * those values for the next plain run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using UnityEngine;
using UnityEngine.Audio;
using Xunit;

using Game.Classes;
using Game.Services;

// The options are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OptionsTests
{
	private readonly AudioMixer mixer = new AudioMixer();

	// A scene with the sound manager, one 1920x1080 display and an empty profile.
	public OptionsTests()
	{
		// The stored profile is loaded once, here, so that the clear leaves the profile empty.
		UserProfileManager.GetInstance();
		// storage is static, so this also removes values that earlier tests set.
		UserProfileManager.storage.Clear();
		// Setters_StoreAndApplyEachOption turns isTestMode on, so it is switched off here so that
		// no later test inherits it.
		OptionsManager.isTestMode = false;
		Display.displays = new[] { new Display(1920, 1080) };
		// Screen is static, and the Fullscreen and Resolution tests leave other sizes behind, so
		// each test starts at 1920x1080 full screen.
		Screen.SetResolution(1920, 1080, true);
		// AddComponent runs Awake, which makes this object the static SoundManager instance in
		// place of the previous test's, so GetInstance finds this test's mixer.
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.musicMixer = new AudioMixerGroup { audioMixer = mixer };
		sound.sfxMixer = new AudioMixerGroup { audioMixer = mixer };
		ConfigDatabase.GetProjectInstance();
	}

	/// <summary>
	/// GetFloat returns false for a name that was never set, so the assert fails any test whose
	/// option code never wrote that level.
	/// </summary>
	private float Level(string name)
	{
		float level;
		Assert.True(mixer.GetFloat(name, out level));
		return level;
	}

	[Fact]
	public void LoadOptions_GivesAFreshProfileTheDefaultsAndReappliesAStoredOne()
	{
		// With an empty profile the defaults apply: volume 70, which gives -17 dB, full screen,
		// and the custom cursor.
		OptionsManager.LoadOptions();
		Assert.Equal(70f, OptionsManager.MusicVolume);
		Assert.Equal(-17f, Level("MusicVolume"));
		Assert.True(OptionsManager.Fullscreen);
		Assert.Equal("mouse_cursor_small", Cursor.texture.name);

		// As read back from the profile file: text.
		UserProfileManager.storage["music_volume"] = "50";
		UserProfileManager.storage["systemcursor"] = "True";
		UserProfileManager.storage["Fullscreen"] = "False";
		OptionsManager.LoadOptions();
		// The stored text "50" is read as half volume, so the level equals PreprocessVolume(0.5f).
		Assert.Equal(OptionsManager.PreprocessVolume(0.5f), Level("MusicVolume"));
		Assert.Null(Cursor.texture);
		Assert.False(Screen.fullScreen);
		// With windowed mode stored, the width becomes 1600, as it does when Fullscreen is turned
		// off in the Fullscreen test.
		Assert.Equal(1600, Screen.width);
	}

	/// <summary>
	/// Runs the built Example.exe under mono in the test folder, returns everything it wrote to
	/// standard output, and fails the test on a nonzero exit code. The output is read to the end
	/// before WaitForExit, so a full pipe cannot stall the child process.
	/// </summary>
	private static string Start(params string[] args)
	{
		var start = new ProcessStartInfo("mono", "Example.exe " + string.Join(" ", args))
		{
			WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		using (Process process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
			return output;
		}
	}

	[Fact]
	public void Start_SavesTheCommandLineOverridesAndReadsThemBack()
	{
		// Deleting the file makes the first run start from the defaults. The file lives in the
		// base directory because the stub's persistentDataPath points there.
		File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile.txt"));
		string first = Start();
		Assert.Contains("Fullscreen = True", first);
		Assert.Contains("Mixer: MusicVolume -17 dB, SFXVolume -17 dB", first);
		// From A at (0, 0) to D at (2, 3) is √13 ≈ 3.606, and from D to the entry point at (8, 1)
		// is √40 ≈ 6.325; together they give 9.93.
		Assert.Contains("Route: (0, 0, 0) (2, 3, 0) (8, 1, 0), length 9.93", first);
		Assert.Contains("Hint sprite: hint_medium", first);

		// The output of this run is ignored, because only the next plain run shows whether the
		// overrides were saved.
		Start("--windowed", "--display", "1");
		string stored = Start();
		Assert.Contains("Fullscreen = False", stored);
		Assert.Contains("DisplayNumber = 1", stored);
	}

	[Fact]
	public void Setters_StoreAndApplyEachOption()
	{
		OptionsManager.MusicVolume = 50;
		OptionsManager.SFXVolume = 40;
		Assert.Equal(OptionsManager.PreprocessVolume(0.5f), Level("MusicVolume"));
		Assert.Equal(OptionsManager.PreprocessVolume(0.4f), Level("SFXVolume"));

		// Tutorial reads false while isTestMode is on, even right after being set to true.
		OptionsManager.Tutorial = true;
		OptionsManager.isTestMode = true;
		Assert.False(OptionsManager.Tutorial);

		OptionsManager.SystemCursor = true;
		Assert.Null(Cursor.texture);
		OptionsManager.SystemCursor = false;
		Assert.NotNull(Cursor.texture);
		Assert.Equal(new Vector2(0.1f, 0.88f), Cursor.hotspot);

		// SaveOptions writes through to profile.txt as "key=value" lines, so the stored display
		// number appears as the line DisplayNumber=2.
		OptionsManager.DisplayNumber = 2;
		OptionsManager.SaveOptions();
		Assert.Contains("DisplayNumber=2", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "profile.txt")));
	}

	[Fact]
	public void SoundEnabled_SilencesTheMixersAndBringsTheVolumesBack()
	{
		OptionsManager.MusicVolume = 70;
		OptionsManager.SFXVolume = 40;
		// -80 dB is the silence level set on both groups. Turning sound back on applies the stored
		// volumes of 70 and 40 again, not the defaults.
		OptionsManager.SoundEnabled = false;
		Assert.Equal(-80f, Level("MusicVolume"));
		Assert.Equal(-80f, Level("SFXVolume"));
		OptionsManager.SoundEnabled = true;
		Assert.Equal(OptionsManager.PreprocessVolume(0.7f), Level("MusicVolume"));
		Assert.Equal(OptionsManager.PreprocessVolume(0.4f), Level("SFXVolume"));
	}

	[Fact]
	public void Fullscreen_UsesTheConfiguredWindowAndStaysOnForASmallScreen()
	{
		var raised = new List<bool>();
		Action<bool> onChange = raised.Add;
		OptionsManager.FullscreenChanged += onChange;
		OptionsManager.Fullscreen = false;
		Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);

		// The 1024x600 display is smaller than the 1600x900 window, so asking for windowed mode
		// again keeps full screen at the display's size, and the event reports true.
		Display.displays = new[] { new Display(1024, 600) };
		OptionsManager.Fullscreen = false;
		// The handler is removed before the asserts, so a failing assert cannot leave it on the
		// static event for later tests.
		OptionsManager.FullscreenChanged -= onChange;
		Assert.Equal(new[] { 1024, 600 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		Assert.True(OptionsManager.Fullscreen);
		Assert.Equal(new[] { false, true }, raised);
	}

	[Fact]
	public void Resolution_FallsBackToTheWindowAndStoresOnlyWidthByHeight()
	{
		// With no resolution stored, the getter gives the current window size, which is 1920x1080
		// from the constructor.
		Assert.Equal("1920x1080", OptionsManager.Resolution);
		OptionsManager.Resolution = "800x600";
		Assert.Equal(new[] { 800, 600 }, new[] { Screen.width, Screen.height });
		// A value not in the form width x height throws FormatException and leaves the resolution
		// unchanged, as the next assert shows.
		Assert.Throws<FormatException>(() => OptionsManager.Resolution = "large");
		Assert.Equal("800x600", OptionsManager.Resolution);
	}

	[Fact]
	public void ResetToDefaultOptions_RestoresEveryOption()
	{
		OptionsManager.MusicVolume = 10;
		OptionsManager.SoundEnabled = false;
		OptionsManager.SystemCursor = true;
		OptionsManager.DisplayNumber = 3;
		OptionsManager.ResetToDefaultOptions();
		Assert.Equal(70f, OptionsManager.SFXVolume);
		Assert.Equal(-17f, Level("MusicVolume"));
		Assert.True(OptionsManager.SoundEnabled);
		Assert.False(OptionsManager.SystemCursor);
		Assert.Equal(0, OptionsManager.DisplayNumber);
		Assert.Equal("1920x1080", OptionsManager.Resolution);
	}

	[Fact]
	public void AutoSetCursor_ShowsTheCustomCursorOnlyWithFocus()
	{
		OptionsManager.AutoSetCursor(true);
		Assert.Equal("mouse_cursor_small", Cursor.texture.name);
		OptionsManager.AutoSetCursor(false);
		Assert.Null(Cursor.texture);
		OptionsManager.SystemCursor = true;
		OptionsManager.AutoSetCursor(true);
		Assert.Null(Cursor.texture);
	}

	[Fact]
	public void GetPossibleOptions_ListsAllOrByTag()
	{
		// Nine properties carry an option attribute, and the video tab lists three of them in the
		// order asserted here.
		Assert.Equal(9, OptionsManager.GetPossibleOptions().Length);
		Assert.Equal(new[] { "Fullscreen", "DisplayNumber", "Resolution" },
			OptionsManager.GetPossibleOptions("_OPTIONS_C_VIDEO").Select(binding => binding.property.Name));
	}

	// Runs a coroutine as the engine does, nested ones included, and notes the resolution after each step.
	private static void Run(IEnumerator routine, List<string> seen)
	{
		// Any yielded value other than an IEnumerator, such as null or a wait object, is stepped
		// past at once with no delay.
		while (routine.MoveNext())
		{
			seen.Add(OptionsManager.Resolution);
			if (routine.Current is IEnumerator)
				Run((IEnumerator)routine.Current, seen);
		}
	}

	[Fact]
	public void MonitorSwitching_MovesToTheDisplayAndBack()
	{
		Display.displays = new[] { new Display(1920, 1080), new Display(2560, 1440) };
		// The monitor index lives in PlayerPrefs under UnitySelectMonitor. The in-memory stub
		// keeps it across tests, so it is set to 0 first to make the later check for 1 meaningful.
		PlayerPrefs.SetInt("UnitySelectMonitor", 0);
		OptionsManager.SetMonitorIndex(1);
		Assert.Equal("2560x1440", OptionsManager.Resolution);
		Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor", 0));

		OptionsManager.Resolution = "1280x720";
		var seen = new List<string>();
		// The switch passes through 1920x1080 and 1024x768 along the way, then ends on the same
		// monitor index at the 1280x720 set just before.
		Run(OptionsManager.FalloffSwitching(1), seen);
		Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor", 0));
		Assert.Equal("1280x720", OptionsManager.Resolution);
		Assert.Contains("1920x1080", seen);
		Assert.Contains("1024x768", seen);

		// The value is stored as a bool rather than text, since storage holds objects. With
		// windowed mode stored, switching back to monitor 0 keeps the 1280x720 window.
		UserProfileManager.storage["Fullscreen"] = false;
		OptionsManager.SetMonitorIndex(0);
		Assert.Equal("1280x720", OptionsManager.Resolution);
	}
}
