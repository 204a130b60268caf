/*
 * Single-button dialog: any button click notifies OnButtonClick listeners and then hides the
 * dialog.
 */
using System;
using UnityEngine;

[AddComponentMenu("Gui/OK Dialog")]
public class OkDialog : BaseDialog, IDialog, IOkDialog
{
	public event Action OnButtonClick;
	
	public new void Start()
	{
		// Buttons are wired to this dialog before base Start can deactivate the hierarchy.
		GuiButton[] guis = GetComponentsInChildren<GuiButton>();
		
		foreach( GuiButton gui in guis )
		{
			gui.SetData( this );
		}
		
		base.Start();
	}
		
	public override bool OnClick( string _buttonId )
	{
		if( OnButtonClick != null )
		{
			OnButtonClick();
		}

		SetActive( false );
		return true;
	}
}
