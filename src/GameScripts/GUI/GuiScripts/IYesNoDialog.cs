using System;
using UnityEngine;

// A dialog with a "yes" and a "no" button.
public interface IYesNoDialog
{
	/// <summary>
	/// The bool tells which of the two buttons was pressed.
	/// </summary>
	event Action<bool> OnButtonClick;
	event Action<bool> OnButtonClickBegin;

	void SetButton(string _id, Texture _norm, Texture _press);
	void SetButtonEnabled(string _id, bool _enabled);
}
