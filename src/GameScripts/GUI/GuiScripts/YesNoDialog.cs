/*
 * Two-answer dialog that maps a button id to yes or no and reports the start of a press and the
 * completed click through separate events. Only a completed click hides the dialog. Buttons can be
 * retextured or enabled by their object name.
 */
using System;
using UnityEngine;

[AddComponentMenu("Gui/YES NO Dialog")]
public class YesNoDialog : BaseDialog, IDialog, IYesNoDialog
{
    public event Action<bool> OnButtonClick;
    public event Action<bool> OnButtonClickBegin;

    GuiButton[] mButtons;
	
	public new void Start()
	{
		mButtons = GetComponentsInChildren<GuiButton>();
		
		foreach( GuiButton gui in mButtons )
		{
			gui.SetData( this );
		}
		
		base.Start();
	}
	
	public void SetButton( string _id, Texture _norm, Texture _press )
	{
		foreach( GuiButton gui in mButtons )
		{
			// Only the first button whose name matches is changed; an unknown id does nothing.
			if ( gui.name == _id )
			{
				gui.SetTextures( _norm, _press, null );
				break;
			}
		}
	}
	
	public void SetButtonEnabled( string _id, bool _enabled )
	{
		foreach( GuiButton gui in mButtons )
		{
			if ( gui.name == _id )
			{
				gui.SetEnabled( _enabled );
				break;
			}
		}
	}
	
	public override bool OnClick( string _buttonId )
	{
		// Any id other than "yes" counts as no.
		bool yes = _buttonId == "yes";
	    if (OnButtonClick != null)
		{
		    OnButtonClick(yes);
		}

		SetActive(false);
		return true;
	}

	public override bool OnClickBegin(string _buttonId)
	{
        bool yes = _buttonId == "yes";
        if (OnButtonClickBegin != null)
        {
            OnButtonClickBegin(yes);
        }
        // Returns handled without hiding, so the dialog stays open after a press begins.
        return true;
    }
}
