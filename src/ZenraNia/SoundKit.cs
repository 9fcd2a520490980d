namespace ZenraNia
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public enum SoundKitChannel { SFX_CHANNEL, MUSIC_CHANNEL, VOICE_CHANNEL };

	/// <summary>
	/// Plays clips on AudioSources kept on child objects: one for music, a pool each for effects and
	/// voices (a source is reused once it has stopped), plus the empty channels handed out to
	/// scripts. Sound off mutes effects and voices, music off mutes the music and the empty
	/// channels; both preferences are kept in PlayerPrefs.
	/// </summary>
	public class SoundKit : MonoBehaviour
	{
		////////////////////////////////
		// KIT SETTINGS
		////////////////////////////////

		public event Action<bool> onSoundPreferenceChanged;
		public event Action<bool> onMusicPreferenceChanged;

		////////////////////////////////
		// CODE
		////////////////////////////////

		private const string soundOffKey = "SoundKit_SoundOff";
		private const string musicOffKey = "SoundKit_MusicOff";

		private List<AudioSource> sfxSources = new List<AudioSource>();
		private List<AudioSource> voiceSources = new List<AudioSource>();
		private List<AudioSource> musicSources = new List<AudioSource>();
		private List<AudioSource> emptyChannels = new List<AudioSource>();

		public AudioSource PlayClip (AudioClip clip) {
			return PlayClip(clip, SoundKitChannel.SFX_CHANNEL);
		}

		public AudioSource PlayClip (AudioClip clip, SoundKitChannel channel) {
			AudioSource source;

			if (channel == SoundKitChannel.MUSIC_CHANNEL) {
				// One music source: a new track replaces the one playing.
				if (musicSources.Count == 0)
					musicSources.Add(CreateSource("Music"));
				source = musicSources[0];
			} else if (channel == SoundKitChannel.VOICE_CHANNEL) {
				source = GetFreeSource(voiceSources, "Voice");
			} else {
				source = GetFreeSource(sfxSources, "SFX");
			}

			// A reused source may have been left looping by its last user.
			source.loop = false;
			return PlayClip(clip, source);
		}

		public AudioSource PlayClip (AudioClip clip, AudioSource source) {
			if (source == null)
				return null;

			source.Stop();
			source.clip = clip;
			source.volume = 1f;
			source.mute = IsMuted(source);

			if (clip != null)
				source.Play();

			return source;
		}

		public AudioSource CreateEmptyChannel () {
			AudioSource source = CreateSource("Channel " + emptyChannels.Count);
			emptyChannels.Add(source);
			return source;
		}

		public bool GetSoundPreference () {
			return PlayerPrefs.GetInt(soundOffKey) == 0;
		}

		public bool GetMusicPreference () {
			return PlayerPrefs.GetInt(musicOffKey) == 0;
		}

		public void ToggleSoundPreference () {
			bool isSoundOn = !GetSoundPreference();
			PlayerPrefs.SetInt(soundOffKey, isSoundOn ? 0 : 1);

			SetMute(sfxSources, !isSoundOn);
			SetMute(voiceSources, !isSoundOn);

			if (onSoundPreferenceChanged != null)
				onSoundPreferenceChanged(isSoundOn);
		}

		public void ToggleMusicPreference () {
			bool isMusicOn = !GetMusicPreference();
			PlayerPrefs.SetInt(musicOffKey, isMusicOn ? 0 : 1);

			SetMute(musicSources, !isMusicOn);
			SetMute(emptyChannels, !isMusicOn);

			if (onMusicPreferenceChanged != null)
				onMusicPreferenceChanged(isMusicOn);
		}

		private bool IsMuted (AudioSource source) {
			// The empty channels (the theatre's instrument loops) play in place of the music.
			if (musicSources.Contains(source) || emptyChannels.Contains(source))
				return !GetMusicPreference();

			return !GetSoundPreference();
		}

		private void SetMute (List<AudioSource> sources, bool isMuted) {
			for (int i = 0; i < sources.Count; i++) {
				if (sources[i] != null)
					sources[i].mute = isMuted;
			}
		}

		private AudioSource GetFreeSource (List<AudioSource> pool, string poolName) {
			for (int i = 0; i < pool.Count; i++) {
				if (pool[i] != null && !pool[i].isPlaying)
					return pool[i];
			}

			AudioSource source = CreateSource(poolName + " " + pool.Count);
			pool.Add(source);
			return source;
		}

		private AudioSource CreateSource (string channelName) {
			GameObject channelObject = new GameObject(channelName);
			channelObject.transform.SetParent(transform, false);

			return channelObject.AddComponent<AudioSource>();
		}
	}
}
