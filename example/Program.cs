using System;

using UnityEngine;
using UnityEngine.Audio;

using Game;
using Game.Classes;
using Game.Classes.Path;
using Game.Services;

/// <summary>
/// The start: does the engine's part and no more. Builds a small scene in code, lets AddComponent
/// wake it, loads and saves the options, asks for a route and shows the hint, and prints what
/// came back.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// One mixer with two groups, as the scene sets them.
		AudioMixer mixer = new AudioMixer();
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.musicMixer = new AudioMixerGroup { audioMixer = mixer };
		sound.sfxMixer = new AudioMixerGroup { audioMixer = mixer };

		OptionsManager.LoadOptions();
		OptionsManager.SaveOptions();
		foreach (var binding in OptionsManager.GetPossibleOptions())
			Console.WriteLine("{0} = {1}", binding.property.Name, binding.property.GetValue(null));
		float music, sfx;
		mixer.GetFloat("MusicVolume", out music);
		mixer.GetFloat("SFXVolume", out sfx);
		Console.WriteLine("Mixer: MusicVolume {0} dB, SFXVolume {1} dB", music, sfx);

		// A - B - C straight on, with a rock on B; A - D - E - C around it.
		GameObject graph = new GameObject("Path");
		PathPoint a = Point(graph, "A", 0, 0), b = Point(graph, "B", 4, 0), c = Point(graph, "C", 8, 0);
		PathPoint d = Point(graph, "D", 2, 3), e = Point(graph, "E", 6, 3);
		a.links = new[] { b, d };
		b.links = new[] { c };
		d.links = new[] { e };
		e.links = new[] { c };
		b.objectLinks = new[] { new GameObject("Rock") };
		PathData pathData = graph.AddComponent<PathData>();

		GameObject house = Place(new GameObject("House"), 9, 0);
		Place(new GameObject("EntryPoint0"), 8, 1).transform.parent = house.transform;
		GameObject walker = new GameObject("Walker");
		walker.AddComponent<Mover>();
		Path path = pathData.SearchPathAdvanced(walker, house);
		Console.WriteLine("Route: {0}, length {1:0.00}", string.Join(" ", path.walkPoints), path.GetLength());

		MapEntity chest = new GameObject("Chest").AddComponent<MapEntity>();
		chest.hintType = eHintType.MEDIUM;
		GameObject hintObject = new GameObject("Hint");
		hintObject.AddComponent<SpriteRenderer>();
		OutlineHintEntity hint = hintObject.AddComponent<OutlineHintEntity>();
		hint.smallNormal = new Sprite { name = "hint_small" };
		hint.smallUnavailable = new Sprite { name = "hint_small_unavailable" };
		hint.mediumNormal = new Sprite { name = "hint_medium" };
		hint.mediumUnavailable = new Sprite { name = "hint_medium_unavailable" };
		hint.bigNormal = new Sprite { name = "hint_big" };
		hint.bigUnavailable = new Sprite { name = "hint_big_unavailable" };
		hint.SetTarget(chest);
		Console.WriteLine("Hint sprite: " + hint.spriteRenderer.sprite.name);
	}

	private static GameObject Place(GameObject gameObject, float x, float y)
	{
		gameObject.transform.position = new Vector3(x, y, 0);
		return gameObject;
	}

	private static PathPoint Point(GameObject graph, string name, float x, float y)
	{
		GameObject point = Place(new GameObject(name), x, y);
		point.transform.parent = graph.transform;
		return point.AddComponent<PathPoint>();
	}
}
