/*
 * Full-screen comic sequence: Start switches the main camera off, finds the prefab's own camera
 * and plays its comic Animation. The screen closes on the first mouse press, on Escape, or when
 * the animation stops. Each of these paths restores the main camera and starts the base close
 * phase.
 */
using UnityEngine;

public class ComicsScreen : BaseGameScreen
{
    public ComicsScreen()
	{
		mPrefabId = "Prefabs/GUI/Screens/ComicsScreen";		
	}
	
    private Camera mMainCamera;
    private Camera mComicsCamera;
    private Animation mComicsAnim;
	
	// Use this for initialization
	public new void Start()
    {
        base.Start();
        mMainCamera = Camera.main;
        mMainCamera.enabled = false;
        mComicsCamera = mCurrentObject.GetComponentInChildren<Camera>();
        mComicsAnim = mCurrentObject.GetComponentInChildren<ComicsAnimation>().mComics;
        mComicsAnim.Play();
    }
	
    public new void OnGUI()
    {
        base.OnGUI();

        if(Event.current.type == EventType.MouseDown)
        {
            CloseComics();
        }
    }
	

    public override void OnEscape()
    {
        base.OnEscape();
        CloseComics();
    }

	// Update is called once per frame
	public new void Update()
    {
        base.Update();

        if(mComicsAnim == null)
        {
            return;
        }
		
		if(mComicsAnim.isPlaying == false)
		{
            // Nulling the animation stops Update from closing the screen again on later frames.
            mComicsAnim = null;
			CloseComics();
		}
	}
	
    private void CloseComics()
    {
        mMainCamera.enabled = true;
        mComicsCamera.gameObject.SetActive(false);
        CloseScreen();
    }
}
