using UnityEngine;

/// <summary>
/// Plays one of its clips on its audio source.
/// </summary>
public class AudioClipPlayer : MonoBehaviour {
	public AudioSource audioSource;
	public AudioClip[] audioClips;

	public void PlayClip(int clip, bool loop, float volume)
	{
		audioSource.loop = loop;
		audioSource.volume = volume;
		// A clip already playing plays on rather than starting over.
		if (audioSource.isPlaying && audioSource.clip == audioClips[clip])
			return;
		audioSource.clip = audioClips[clip];
		audioSource.Play();
	}
}
