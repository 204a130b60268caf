using UnityEngine;

// Base of the level objects that a Button or a Switcher turns on and off.
public class Switchable : MonoBehaviour
{
	public bool mDefaultState;
	public bool mButtonResetable = true;
	public bool mCurState;

	public void Awake()
	{
		mCurState = mDefaultState;
	}

	public virtual void Switch(bool _on)
	{
		mCurState = _on;
	}

	public virtual void SetDefaultState()
	{
		mCurState = mDefaultState;
	}

	public void PlayAnimation(string _name)
	{
		if (animation != null && animation[_name] != null && !animation.IsPlaying(_name))
			animation.PlayQueued(_name, QueueMode.PlayNow);
	}
}
