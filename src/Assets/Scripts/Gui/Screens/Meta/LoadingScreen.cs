/*
 * Shows a loading view while the LevelManager passed in the screen data loads a scene, and closes
 * itself once loading ends. SetData forwards all incoming data plus scene_id to the next screen.
 * Start must fetch the manager before handing it to the LoadingRenderer.
 */
using UnityEngine;

public class LoadingScreen : BaseGameScreen
{
	private LevelManager mLevelManager;
	private LoadingRenderer mLoadingRenderer;

	public LoadingScreen()
	{
		mPrefabId = "Prefabs/GUI/Screens/LoadingScreen";
	}

	public void Start()
	{
		base.Start();
		InitData();
		mLoadingRenderer = mCurrentObject.GetComponent<LoadingRenderer>();
		mLoadingRenderer.SetLevelManager(mLevelManager);
		// Keeps the loading view alive across the scene change it covers.
		DontDestroyOnLoad(mCurrentObject);
	}

	public override void SetData(GameScreenData _data, GameObject[] _screens)
	{
		base.SetData(_data, _screens);
	
		mScreenData = new GameScreenData(_data);
		mScreenData.AddData("scene_id", Data.TryGetData<string>("scene_id"));
	}
	
	public void	Update()
	{
		base.Update();

		// Checked every frame, so the screen closes as soon as the manager reports no load in
		// progress.
		if (!mLevelManager.IsInLoadProgress())
		{
			CloseScreen();
		}
	}

	private void InitData()
	{
		mLevelManager = Data.TryGetData<LevelManager>("level_manager");
	}
}
