/*
 * When the INITIALISE message reaches it, it registers itself and creates a persistent
 * audioController object holding the music AudioSource, so no play call works before that. Each
 * effect becomes a child object with OneShotAudio, created even while effects are off but started
 * only when PlayerDataFacade reports SfxOn. Music settings are stored first, then RefreshMusic
 * plays or stops according to MusicOn.
 */
using DeepThought;
using UnityEngine;

/// <summary>
/// Plays sound effects as OneShotAudio objects and music on one source, each silent while the
/// player has switched it off.
/// </summary>
public class AudioFacade : Neuron
{
	public GameObject audioController;
	AudioSource _music;

	public AudioFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) {}

	public bool sfxEnabled { get { return Facades<PlayerDataFacade>.Instance.SfxOn; } }

	public static AudioClip GetSound(string id)
	{
		return Resources.Load(id) as AudioClip;
	}

	public OneShotAudio PlaySound(string id, float volume)
	{
		return PlaySound(id, audioController.transform, false, volume, false);
	}

	public OneShotAudio PlaySound(string id, Transform parent, bool is3D, float volume, bool loop)
	{
		var sound = new GameObject(id).AddComponent<OneShotAudio>();
		sound.transform.parent = parent;
		// OneShotAudio adds the AudioSource in its Awake, so audio is there right after
		// AddComponent.
		sound.audio.clip = GetSound(id);
		sound.audio.volume = volume;
		sound.audio.loop = loop;
		if (sfxEnabled) sound.audio.Play();
		return sound;
	}

	public void StartMusic(string id, float fadeTime, float volume, bool loop)
	{
		_music.clip = GetSound(id);
		_music.volume = volume;
		_music.loop = loop;
		RefreshMusic();
	}

	public void StopMusic(float fadeTime)
	{
		_music.Stop();
	}

	public void RefreshMusic()
	{
		if (Facades<PlayerDataFacade>.Instance.MusicOn) _music.Play(); else _music.Stop();
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		// Children get the message first; this facade registers after them.
		base.onMessage(messageItem, resultItem);
		if (messageItem.getName() == INITIALISE_STRING) {
			Facades<AudioFacade>.Register(this);
			audioController = new GameObject("audioController");
			Object.DontDestroyOnLoad(audioController);
			_music = audioController.AddComponent<AudioSource>();
		}
	}
}
