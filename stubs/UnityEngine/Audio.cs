// Stand-in for Unity's audio: a source prints what it plays and counts the clip's length on the game clock.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(string _name, float _length)
		{
			name = _name;
			length = _length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		bool mPlaying;
		bool mPaused;
		// Time.time when the clip's start was (or would have been) played
		float mStart;
		float mPausedAt;

		// until the clip's length has passed, unless looping or paused
		public bool isPlaying { get { return mPlaying && clip != null && (loop || Time.time - mStart < clip.length); } }

		// after Pause, goes on from where it was
		public void Play()
		{
			mStart = mPaused ? mStart + Time.time - mPausedAt : Time.time;
			mPlaying = true;
			mPaused = false;
			Say("Play");
		}

		public void Pause()
		{
			if (mPlaying)
			{
				mPausedAt = Time.time;
				mPaused = true;
			}
			mPlaying = false;
			Say("Pause");
		}

		public void Stop()
		{
			mPlaying = mPaused = false;
			Say("Stop");
		}

		/// <summary>
		/// Unity plays the sound; this stub only writes this console line.
		/// </summary>
		void Say(string _what)
		{
			Console.WriteLine("[audio] " + _what + " " + (clip != null ? clip.name : ""));
		}
	}
}
