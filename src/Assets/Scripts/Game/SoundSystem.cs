/*
 * Plays sounds and music through one AudioSource per clip name, each added to the camera object on
 * its first use and loaded from Resources/Sounds. Sounds play only while the sound option is on,
 * and music only while the music option is on. Music is tracked by a single current name:
 * PlayMusic stops the old track before starting a new one.
 */
using System.Collections.Generic;
using UnityEngine;

// Plays the sounds and music from Resources/Sounds on the camera, as the options allow.
public class SoundSystem : MonoBehaviour
{
	public static SoundSystem Instance { get; private set; }

	/// <summary>
	/// SetCamera must be called before anything plays, because Play adds its sources to this
	/// object.
	/// </summary>
	private GameObject mCamera;
	private Dictionary<string, AudioSource> mSources = new Dictionary<string, AudioSource>();
	private string mCurMusic;

	public void Awake()
	{
		Instance = this;
	}

	public void SetCamera(GameObject _camera)
	{
		mCamera = _camera;
	}

	public void PlaySound(string _name)
	{
		PlaySound(_name, false);
	}

	public void PlaySound(string _name, bool _loop)
	{
		if (!string.IsNullOrEmpty(_name) && OptionsManager.Instance.mSoundOn)
			Play(_name, _loop);
	}

	public bool IsPlaying(string _name)
	{
		AudioSource source;
		return mSources.TryGetValue(_name, out source) && source.isPlaying;
	}

	public void PlayMusic(string _name)
	{
		// The same name is not stopped, and PlayAllMusic does not restart it while it is playing,
		// so asking again for the current track changes nothing.
		if (_name != mCurMusic)
			StopAllMusic();

		mCurMusic = _name;
		PlayAllMusic();
	}

	public void PauseMusic(string _name)
	{
		AudioSource source;
		if (mSources.TryGetValue(_name, out source))
			source.Pause();
	}

	// Only the current music ever plays
	public void StopAllMusic()
	{
		AudioSource source;
		if (mCurMusic != null && mSources.TryGetValue(mCurMusic, out source))
			source.Stop();
	}

	public void PlayAllMusic()
	{
		// This also resumes the current track once music is turned back on.
		if (mCurMusic != null && OptionsManager.Instance.mMusicOn && !IsPlaying(mCurMusic))
			Play(mCurMusic, true);
	}

	public void PlayCollideSound(Collider _collider)
	{
		if (_collider.gameObject.GetComponent<CollideSound>() != null)
			PlaySound("Collide");
	}

	private void Play(string _name, bool _loop)
	{
		AudioSource source;
		if (!mSources.TryGetValue(_name, out source))
		{
			source = mCamera.AddComponent<AudioSource>();
			// A name with no clip in Resources/Sounds leaves the source with a null clip.
			source.clip = Resources.Load("Sounds/" + _name) as AudioClip;
			mSources[_name] = source;
		}

		// The loop mode is set on every play, so one source can switch between looping and playing
		// once.
		source.loop = _loop;
		source.Play();
	}
}
