/// <summary>
/// Credits screen loaded from its prefab; any button click or Escape starts the close phase, and
/// done handlers receive an empty GameScreenData.
/// </summary>
public class CreditsScreen : BaseGameScreen
{
	ProfileManager.Profile mCurPlayer;
	
	public CreditsScreen()
	{
		mPrefabId = "Prefabs/GUI/Screens/CreditsScreen";		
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
		CloseScreen();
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
