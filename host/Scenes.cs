// The host's scenes: they stand in for Unity's scene files, building the objects each scene of the game holds.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// The first scene: Core with its services, the billing service, and the game camera
	public static GameObject BuildFirstScene()
	{
		// This root is activated first, before the camera and Core, so its component is already
		// awake when Core's components wake and read it.
		GameObject google = NewObject("InAppPurchaseGoogle", null, Vector3.zero);
		InAppPurchaseGoogle inAppGoogle = google.AddComponent<InAppPurchaseGoogle>();
		google.active = true;

		GameObject cameraObject = NewObject("GameCamera", null, Vector3.zero);
		// The camera is pitched 60 degrees down from 25.5 up and 14.72 back. The middle of its
		// view meets the floor 25.5 / tan 60° ≈ 14.72 ahead, so at the origin, where BuildLevel
		// puts the ravel.
		GameObject mainCamera = NewObject("MainCamera", cameraObject, new Vector3(0.0f, 25.5f, -14.72f));
		// The MainCamera tag is what Camera.main looks up; Switcher casts its tap rays from it.
		mainCamera.tag = "MainCamera";
		mainCamera.transform.localRotation = Quaternion.Euler(60.0f, 0.0f, 0.0f);
		mainCamera.AddComponent<Camera>();
		HideEffect hideEffect = mainCamera.AddComponent<HideEffect>();
		hideEffect.mGuiTexture = mainCamera.AddComponent<GUITexture>();
		// The parent sits at the origin, so this is the camera's world position of (0, 25.5,
		// -14.72).
		mainCamera.AddComponent<CameraMover>().mNextCamPosition = mainCamera.transform.position;
		cameraObject.AddComponent<GameCamera>();
		cameraObject.active = true;

		GameObject core = NewObject("Core", null, Vector3.zero);
		core.AddComponent<SoundSystem>();
		core.AddComponent<LevelManager>();
		core.AddComponent<AchievementGUIManager>();
		core.AddComponent<InAppPurchase>().mInAppGoogle = inAppGoogle;
		// Core is given the camera root, and InAppPurchase is given the billing component, before
		// Core is activated and wakes.
		core.AddComponent<Core>().mCameraObject = cameraObject;
		core.active = true;
		return core;
	}

	// The scenes that the game loads by name
	public static void RegisterAll()
	{
		// Every level from the XML level set shares the one builder, so each level scene has the
		// same layout; only the scene id differs.
		Engine.RegisterScene("main_menu", BuildMainMenu);
		foreach (Episode episode in LevelSetParser.GetLevelSet("Xml/Levels").Episodes)
		{
			foreach (OneLevel level in episode.Levels)
			{
				Engine.RegisterScene(level.SceneId, BuildLevel);
			}
		}
	}

	// Main menu: the rooms around the menu camera, one door an episode, far enough that only the looked-at one is in view;
	// the start screen's cat and the rooms screen's cat where the game camera shows them, clear of those screens' taps
	public static void BuildMainMenu()
	{
		// This must match the MainMenuManager's step: door n is placed at yaw (n+1)·45°, which is
		// room n+1, so mDoors[room-1] is the door the camera faces.
		const float step = 45.0f;
		// The menu sits 100 units up, away from the cats at ground level that the game camera
		// shows.
		GameObject menu = NewObject("MainMenu", null, new Vector3(0.0f, 100.0f, 0.0f));
		GameObject cameraObject = NewObject("MenuCamera", menu, Vector3.zero);
		Camera camera = cameraObject.AddComponent<Camera>();
		MainMenuManager manager = menu.AddComponent<MainMenuManager>();
		manager.mCamera = camera;
		manager.mStepAngle = step;
		manager.mHelpEffect = NewObject("HelpEffect", menu, Vector3.zero);
		manager.mHelpEffect.active = false;	// shown by PlayHelpEffect
		for (int episode = 0; episode < 6; episode++)
		{
			// The first door, for episode 0, is at 45°: (sin 45°, 0, cos 45°)·30 ≈ (21.2, 0,
			// 21.2). The last door is at 270°, and yaw 0 is left for the main menu itself.
			float angle = (episode + 1) * step * Mathf.Deg2Rad;
			GameObject doorObject = NewObject("Door" + (episode + 1), menu, new Vector3(Mathf.Sin(angle), 0.0f, Mathf.Cos(angle)) * 30.0f);
			// The collider gives a tap ray something to hit on the door.
			doorObject.AddComponent<BoxCollider>().size = new Vector3(3.0f, 4.0f, 3.0f);
			AddAnimation(doorObject, "Open", 1.0f);
			EpisodeDoor door = doorObject.AddComponent<EpisodeDoor>();
			door.mCurEpisode = episode;
			door.mClosed = NewObject("Closed", doorObject, Vector3.zero);
			manager.mDoors.Add(door);
		}
		menu.active = true;

		GameObject cat = NewObject("MainMenuCat", null, new Vector3(-10.0f, 0.0f, -6.0f));
		// The cat's touch sphere is handed to AnimationManager as the area that counts as a tap on
		// the cat.
		SphereCollider catTouch = cat.AddComponent<SphereCollider>();
		catTouch.radius = 1.5f;
		AddAnimation(cat, "idle", 2.0f);
		AnimationManager catAnimations = cat.AddComponent<AnimationManager>();
		catAnimations.mTouchCollider = catTouch;
		catAnimations.mCatLocation = AchievementManager.CatPosition.MAIN_MENU;
		cat.active = true;

		GameObject kitten = NewObject("KittenMainMenu", null, new Vector3(10.0f, 0.0f, -6.0f));
		kitten.AddComponent<SphereCollider>().radius = 1.5f;
		kitten.AddComponent<KittenMainMenu>();
		kitten.active = true;
	}

	// A level: the floor, the ravel, the kitten, a button switching a door; the ravel sits at the screen's centre
	public static void BuildLevel()
	{
		GameObject level = NewObject("level", null, Vector3.zero);
		GameManager manager = level.AddComponent<GameManager>();
		manager.mLevelDesc = "Kick the ravel to the kitten";
		manager.mStartCamPos = Vector3.zero;

		GameObject floor = NewObject("Floor", level, new Vector3(0.0f, -0.5f, 0.0f));
		floor.layer = LayerMask.NameToLayer("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(200.0f, 1.0f, 200.0f);

		GameObject ravelObject = NewObject("Ravel", level, new Vector3(0.0f, 0.5f, 0.0f));
		ravelObject.layer = LayerMask.NameToLayer("Ravel");
		ravelObject.AddComponent<SphereCollider>().radius = 0.5f;
		// The Rigidbody makes the ravel move under physics when it is kicked.
		ravelObject.AddComponent<Rigidbody>();
		Ravel ravel = ravelObject.AddComponent<Ravel>();
		ravel.mWaypointObject = NewObject("Waypoint", level, Vector3.zero);
		ravel.mHintWaypointObject = NewObject("HintWaypoint", level, Vector3.zero);
		ravel.mCollisionEffectPrefab = NewObject("CollisionEffect", level, Vector3.zero);
		// The tap target is a child sphere of radius 1.5, three times the ravel's own 0.5, on its
		// own layer, so taps find the ravel easily without making its physical body bigger.
		GameObject touch = NewObject("RavelTouch", ravelObject, Vector3.zero);
		touch.layer = LayerMask.NameToLayer("RavelTouch");
		touch.AddComponent<SphereCollider>().radius = 1.5f;
		NewObject("Thread", ravelObject, Vector3.zero).AddComponent<TrailRenderer>();

		// The kitten stands 12 units ahead of the ravel along z, the distance the kick must cover.
		GameObject kittenObject = NewObject("Kitten", level, new Vector3(0.0f, 0.0f, 12.0f));
		kittenObject.layer = LayerMask.NameToLayer("Kitten");
		SphereCollider kittenTouch = kittenObject.AddComponent<SphereCollider>();
		// A trigger collider does not block the ravel; it lets the ravel's arrival set off the
		// kitten's ON_TRIGGER_ENTER "catch" animation.
		kittenTouch.isTrigger = true;
		AddAnimation(kittenObject, "idle", 2.0f);
		AddAnimation(kittenObject, "catch", 1.0f);
		AddAnimation(kittenObject, "loss", 1.0f);
		AddAnimation(kittenObject, "click", 1.0f);
		AnimationManager kittenAnimations = kittenObject.AddComponent<AnimationManager>();
		kittenAnimations.mAnimationDatas = new List<AnimationManager.AnimationData>
		{
			NewAnimationData("idle", AnimationManager.State.IDLE),
			NewAnimationData("catch", AnimationManager.State.ON_TRIGGER_ENTER),
			NewAnimationData("loss", AnimationManager.State.ON_TRIGGER_EXIT),
			NewAnimationData("click", AnimationManager.State.FOR_BLEND),
		};
		// The indices follow the list above: 0 is idle and 3 is click.
		kittenAnimations.mAnimationDatas[0].mWithBlendAnimations = true;	// a touch plays its click animation between idles
		kittenAnimations.mAnimationDatas[3].mPlayOnClick = true;
		kittenAnimations.mTouchCollider = kittenTouch;
		kittenAnimations.mCatLocation = AchievementManager.CatPosition.GAME;
		kittenObject.AddComponent<Kitten>();

		GameObject doorObject = NewObject("Door", level, new Vector3(-6.0f, 0.0f, 6.0f));
		AddAnimation(doorObject, "On", 0.5f);
		AddAnimation(doorObject, "Off", 0.5f);
		Door door = doorObject.AddComponent<Door>();

		// The button mirrors the door across x (6 against -6), and its Button switches that door.
		GameObject buttonObject = NewObject("Button", level, new Vector3(6.0f, 0.0f, 6.0f));
		buttonObject.AddComponent<BoxCollider>().size = new Vector3(2.0f, 1.0f, 2.0f);
		AddAnimation(buttonObject, "ObjectGlowSlave", 0.5f);
		buttonObject.AddComponent<Button>().mTargetObject = door;

		// The level root is activated last, so every component wakes with its references already
		// set.
		level.active = true;
	}

	static GameObject NewObject(string _name, GameObject _parent, Vector3 _localPosition)
	{
		GameObject obj = new GameObject(_name);
		// Only roots start inactive; children are woken along with their root.
		if (_parent == null)
		{
			obj.active = false;	// wired first, woken when activated, as a scene file does
		}
		else
		{
			obj.transform.parent = _parent.transform;
		}
		obj.transform.localPosition = _localPosition;
		return obj;
	}

	static void AddAnimation(GameObject _obj, string _clip, float _length)
	{
		// An existing Animation is reused, so several clips share one component. Without
		// playAutomatically = false, activation would start the first clip added, such as the
		// door's "On".
		Animation animation = _obj.GetComponent<Animation>() ?? _obj.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip(_clip, _length), _clip);
	}

	static AnimationManager.AnimationData NewAnimationData(string _id, AnimationManager.State _state)
	{
		return new AnimationManager.AnimationData { mId = _id, mState = _state, mWeight = 1.0f };
	}
}
