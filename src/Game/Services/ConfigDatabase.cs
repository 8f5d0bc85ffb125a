using System.IO;

using IniParser;
using IniParser.Model;
using UnityEngine;

namespace Game.Services
{
	/// <summary>
	/// The game's configuration: INI files ("file.ini") shipped in StreamingAssets.
	/// </summary>
	public class ConfigDatabase
	{
		public static ConfigDatabase instance;

		public static ConfigDatabase GetProjectInstance()
		{
			if (instance == null)
				instance = new ConfigDatabase();
			return instance;
		}

		/// <summary>
		/// Null when the file or the section is missing.
		/// </summary>
		public IniSectionAccessor GetSection(string file, string section)
		{
			string path = Path.Combine(Application.streamingAssetsPath, file + ".ini");
			if (!File.Exists(path))
				return null;
			KeyDataCollection keys = new FileIniDataParser().ReadFile(path).Sections[section];
			return keys == null ? null : new IniSectionAccessor(keys);
		}
	}

	public class IniSectionAccessor
	{
		private readonly KeyDataCollection keys;

		public IniSectionAccessor(KeyDataCollection keys)
		{
			this.keys = keys;
		}

		/// <summary>
		/// The default when the key is missing or not a whole number.
		/// </summary>
		public int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(keys[key], out value) ? value : defaultValue;
		}
	}
}
