/// <summary>
/// EULA screen loaded from its prefab; it closes on Escape or the "back" button and hands done
/// handlers an empty GameScreenData.
/// </summary>
public class EULAScreen : BaseGameScreen
{
	ProfileManager.Profile mCurPlayer;
	
	public EULAScreen()
	{
		mPrefabId = "Prefabs/GUI/Screens/EULAScreen";		
	}
	#region game methods
	#region mono methods
	#region visible methods
	public override void SetData(GameScreenData _data, UnityEngine.GameObject[] _screens)
	{
		base.SetData(_data, _screens);
		
		mScreenData = new GameScreenData();
	}

	
	#endregion
	#endregion
	
	#region methods

	public override bool OnClick(string _buttonId)
	{
		if (_buttonId == "back")
		{
			CloseScreen();
		}
		// Other button ids are still reported as handled, but they don't close the screen.
		return true;
	}

	public override void OnEscape()
	{
		base.OnEscape();
		
		CloseScreen();
	}

	#endregion
	#endregion
}
