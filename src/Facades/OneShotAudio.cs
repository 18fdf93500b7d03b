using UnityEngine;

/// <summary>
/// One sound on its own AudioSource; the object goes when the sound ends, unless it loops.
/// </summary>
public class OneShotAudio : MonoBehaviour
{
	void Awake()
	{
		gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		if (!audio.loop && !audio.isPlaying) Destroy(gameObject);
	}

	public void Stop()
	{
		audio.Stop();
		Destroy(gameObject);
	}
}
