using System;

// A dialog with one button.
public interface IOkDialog
{
	/// <summary>
	/// No argument, as there is one button to tell apart.
	/// </summary>
	event Action OnButtonClick;
}
