// A stand-in for the Unity engine: audio mixers that keep their exposed levels in memory.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> levels = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			levels[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return levels.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}
}
