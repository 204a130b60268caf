// Stand-in for Unity's legacy Animation: clips have a name and a length; states keep time, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum QueueMode
	{
		PlayNow = 2
	}

	public enum AnimationBlendMode
	{
		Blend,
		Additive
	}

	public class AnimationClip : Object
	{
		public float length { get; private set; }

		// stand-in only: Unity makes clips in its editor
		public AnimationClip(string _name, float _length)
		{
			name = _name;
			length = _length;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float time;
		public float speed = 1;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public bool enabled;

		public float length { get { return clip.length; } }

		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		List<AnimationState> mStates = new List<AnimationState>();

		public AnimationState this[string _name] { get { return mStates.Find(_s => _s.name == _name); } }

		public bool isPlaying { get { return mStates.Exists(_s => _s.enabled); } }

		public bool IsPlaying(string _name)
		{
			AnimationState state = this[_name];
			return state != null && state.enabled;
		}

		public AnimationClip GetClip(string _name)
		{
			AnimationState state = this[_name];
			return state == null ? null : state.clip;
		}

		// the first clip added becomes the default one
		public void AddClip(AnimationClip _clip, string _name)
		{
			mStates.Add(new AnimationState { clip = _clip, name = _name });
			if (clip == null)
				clip = _clip;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		// stops the others of its layer; a playing state goes on from where it is
		public bool Play(string _name)
		{
			AnimationState state = this[_name];
			if (state == null)
				return false;
			foreach (AnimationState other in mStates)
			{
				if (other != state && other.layer == state.layer)
					Stop(other);
			}
			state.enabled = true;
			return true;
		}

		// no blending here: the same as Play
		public void CrossFade(string _name, float _fadeLength) { Play(_name); }

		// from its start, beside what plays
		public AnimationState PlayQueued(string _name, QueueMode _mode)
		{
			AnimationState state = this[_name];
			state.time = 0;
			state.enabled = true;
			return state;
		}

		public void Stop() { mStates.ForEach(Stop); }

		public void Stop(string _name) { Stop(this[_name]); }

		static void Stop(AnimationState _state)
		{
			_state.enabled = false;
			_state.time = 0;
		}

		// nothing to pose
		public void Sample()
		{
		}

		void OnEnable()
		{
			if (playAutomatically)
				Play();
		}

		// Once and Default stop at the end, Loop and ClampForever keep playing
		void Update()
		{
			foreach (AnimationState state in mStates)
			{
				if (!state.enabled)
					continue;
				state.time += Time.deltaTime * state.speed;
				if (state.time >= state.length && (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Default))
					Stop(state);
			}
		}

		internal override void AfterClone()
		{
			base.AfterClone();
			mStates = mStates.ConvertAll(_s => _s.Copy());
		}
	}
}
