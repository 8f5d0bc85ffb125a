// A stand-in for the Unity engine: the player's window, displays, cursor, paths and preferences, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}

	public class Display
	{
		public static Display[] displays = { new Display(1920, 1080) };
		public readonly int systemWidth, systemHeight;

		public Display(int systemWidth, int systemHeight)
		{
			this.systemWidth = systemWidth;
			this.systemHeight = systemHeight;
		}
	}

	public static class Screen
	{
		public static int width = Display.displays[0].systemWidth, height = Display.displays[0].systemHeight;
		public static bool fullScreen = true;

		// The desktop resolution of the first display.
		public static Resolution currentResolution
		{
			get { return new Resolution { width = Display.displays[0].systemWidth, height = Display.displays[0].systemHeight }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The change takes effect at once here, whereas Unity switches resolution only after
			// the current frame ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode
	{
		Auto
	}

	public static class Cursor
	{
		// The cursor last set: null is the system cursor.
		public static Texture2D texture { get; private set; }
		public static Vector2 hotspot { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Cursor.texture = texture;
			Cursor.hotspot = hotspot;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Unlike Unity's per-user data folder, this is the program's own folder, so profile.txt
		/// sits beside the built binaries.
		/// </summary>
		public static string persistentDataPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}
}
