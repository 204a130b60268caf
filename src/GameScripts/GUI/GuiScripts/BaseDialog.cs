/*
 * Dialog screen that shows and hides itself with the main element's start and end animations.
 * Hiding with an end animation plays it along with the hide sound, and Update deactivates the
 * whole object once the animation stops. Without an end animation the dialog deactivates at once.
 */
using UnityEngine;

[AddComponentMenu( "Gui/Dialog" )]
public class BaseDialog : BaseGameScreen, IDialog
{
	protected GuiLabel mText;
	
	public GuiElement  mMainElementForAnimation;
	
	public bool 	  mActiveOnStart = false;
	
	private bool 	  mAnimationPlaying = false;
	
	public new void Start()
	{
		mText = GetComponentInChildren<GuiLabel>();
		
		if( mActiveOnStart == false )
		{
			if ( mMainElementForAnimation != null ) 
				mMainElementForAnimation.StopAnimation();
			gameObject.SetActiveRecursively( false );
		}
		else
		{
			SetActive( true );
		}
	}
	
	public new void Update()
	{
		if ( mAnimationPlaying )
		{
			if( !mMainElementForAnimation.AnimationPlaying )  
			{
				mAnimationPlaying = false;
				gameObject.SetActiveRecursively( false );
			}
		}
	}
	
	public void SetData( string _text )
	{
		// Relies on Start having already found a GuiLabel child.
		mText.mText = _text;
	}
	
	public void SetActive( bool _active )
	{
		if( _active == false )
		{
			if ( mMainElementForAnimation != null && !string.IsNullOrEmpty(mMainElementForAnimation.mEndAnimation) ) 
			{
				mMainElementForAnimation.PlayAnimation( mMainElementForAnimation.mEndAnimation );
				SoundSystem.Instance.PlaySound( mMainElementForAnimation.mHideSound );
				mAnimationPlaying = true;
			}
			else
			{
				gameObject.SetActiveRecursively( false );
			}
		}
		else
		{
			// Showing clears any pending hide, so a close animation that is still running won't
			// deactivate the reopened dialog.
			mAnimationPlaying = false;
			gameObject.SetActiveRecursively( true );
			
			if ( mMainElementForAnimation != null && !string.IsNullOrEmpty(mMainElementForAnimation.mStartAnimation) ) 
			{
				mMainElementForAnimation.PlayAnimation( mMainElementForAnimation.mStartAnimation );
				SoundSystem.Instance.PlaySound(mMainElementForAnimation.mShowSound);
			}
		}
	}
	
    public bool Active
    {
        get
        {
            return gameObject.active;
        }
    }
}
