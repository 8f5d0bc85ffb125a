/*
 * Keeps the player's profile as one static map from key to object, filled from profile.txt by the
 * first GetInstance call and written back whole by Save. Loaded values stay strings until a typed
 * getter converts them with the invariant culture, so "50" read from the file and 50 set in code
 * give the same int. A missing key gives a fixed fallback of 0, 0, null or the given default. A
 * present value that does not convert throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using UnityEngine;

namespace Game.Services
{
	/// <summary>
	/// The player's profile: key to value, kept in a text file (one "key=value" a line) under
	/// Application.persistentDataPath.
	/// </summary>
	public class UserProfileManager
	{
		public static Dictionary<string, object> storage = new Dictionary<string, object>();

		private static UserProfileManager instance;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "profile.txt"); }
		}

		/// <summary>
		/// The first call loads the stored profile; values are kept as text until read.
		/// </summary>
		public static UserProfileManager GetInstance()
		{
			if (instance == null)
			{
				instance = new UserProfileManager();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						// The line is split at the first '=', so a value may itself contain '=';
						// for example "a=b=c" stores key "a" with value "b=c".
						int separator = line.IndexOf('=');
						storage[line.Substring(0, separator)] = line.Substring(separator + 1);
					}
				}
			}
			return instance;
		}

		public void Save()
		{
			// Every entry is written, including any set only in code, as invariant text; a bool is
			// written as "True" or "False", which Convert.ToBoolean reads back.
			File.WriteAllLines(FilePath, storage.Select(pair => pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
		}

		public static float GetStorageFloat(string key)
		{
			object value;
			return storage.TryGetValue(key, out value) ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : 0f;
		}

		public static int GetStorageInt(string key)
		{
			object value;
			return storage.TryGetValue(key, out value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;
		}

		public static string GetStorageString(string key)
		{
			object value;
			return storage.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		public static bool GetStorageBool(string key, bool defaultValue)
		{
			object value;
			return storage.TryGetValue(key, out value) ? Convert.ToBoolean(value, CultureInfo.InvariantCulture) : defaultValue;
		}
	}
}
