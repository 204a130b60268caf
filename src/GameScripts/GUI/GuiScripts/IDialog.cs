// A dialog shown over a screen.
public interface IDialog
{
	/// <summary>
	/// _text is what the dialog shows.
	/// </summary>
	void SetData(string _text);
	void SetActive(bool _active);
	bool Active { get; }
}
