/*
 * Loads an AudioClip by name from Resources under Audio, null if absent or not audio.
 */
using UnityEngine;

public static class ResourceRouter
{
	private const string AUDIO_FOLDER = "Audio/";

	public static AudioClip LoadAudio(string name)
	{
		return Resources.Load(AUDIO_FOLDER + name, typeof(AudioClip)) as AudioClip;
	}
}
