using UnityEngine;
using UnityEngine.Audio;

namespace Game.Services
{
	/// <summary>
	/// The scene's sound manager; its mixer groups are set in the scene.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		private static SoundManager instance;

		public AudioMixerGroup musicMixer;
		public AudioMixerGroup sfxMixer;

		public void Awake()
		{
			instance = this;
		}

		public static SoundManager GetInstance()
		{
			return instance;
		}
	}
}
