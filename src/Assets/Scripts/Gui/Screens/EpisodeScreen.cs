/*
 * Runs the episode selection screen over a 3D scene driven by MainMenuManager. Start finds the
 * child controls, hooks callbacks on the manager and the purchase singleton, and points the camera
 * at the current room. It also opens or closes each EpisodeDoor from the profile's star total.
 * OnGUI turns horizontal drags into camera rotation and a mouse release into a raycast door pick.
 * The manager's door callback then reaches GoToEpisode, which either shows a not-enough-stars
 * dialog or stores the chosen episode in mScreenData and closes. Buying the unlock-all product
 * goes through the yes/no dialog, with mLockGUI blocking input until the purchase reports back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EpisodeScreen : BaseGameScreen {

	public EpisodeScreen () {
		mPrefabId = "Prefabs/GUI/Screens/EpisodeScreen";
	}

    /// <summary>
    /// Replaces the screen data with a fresh container that carries only curEpisode.
    /// </summary>
    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);
        mScreenData = new GameScreenData();
        mScreenData.AddData<int>("curEpisode", Data.TryGetData<int>("curEpisode"));
    }

	private GuiButton mLeft;
	private GuiButton mRight;
	private GuiButton mUnlockButton;
	private LevelsSet mEpisodes;
	private int mCurEpisode;

    private int mCurStars;

	private YesNoDialog mYesNoDialog;
	private OkDialog mOkDialog;

	private List<GuiButton> mRoomButtons;
	private List<EpisodeDoor> mDoors;

	private MainMenuManager mManager;

	/// <summary>
	/// Null while no drag is in progress; it is set on the first drag event and cleared on mouse
	/// up.
	/// </summary>
	private float? mCoordInitial = null;
	/// <summary>
	/// Holds the x position where the drag started and is not updated during the drag, so the
	/// camera angle is measured from the start. For example, a drag from 400 to 300 gives (400 -
	/// 300) / 20 = 5.
	/// </summary>
	private float mCoordLast;

	/// <summary>
	/// The picked door; while it is set, OnGUI and OnClick ignore input until OnDoorOpened clears
	/// it.
	/// </summary>
	private EpisodeDoor mCurClicked = null;

	private AppStoreConnectionDialog mConnectionDialog = null;
	/// <summary>
	/// True while an in-app purchase is pending.
	/// </summary>
	private bool mLockGUI = false;

	public void Start () {
		base.Start();
		mDoors = new List<EpisodeDoor>();
		mRoomButtons = new List<GuiButton>();
		mManager = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
		if (mManager == null) {
			throw new Exception("No MainMenuManager in scene");
		}
        mConnectionDialog = mCurrentObject.GetComponentInChildren<AppStoreConnectionDialog>();
        if (mConnectionDialog == null) {
            Debug.LogError("no AppStoreConnectionDialog in screen");
        }
        // Plain assignment, so these replace any handler already registered on the singleton or
        // the manager.
        InAppPurchase.Instance.mOnLevelsOpened = OnLevelsOpened;
		mManager.mOnDoorOpened = OnDoorOpened;
		mManager.mOnRoomSeted = SetCurRoom;
		mCurEpisode = Data.TryGetData<int>("curEpisode");
        // -1 marks that no previous episode was passed in.
        int prevEpisode = -1;
        if (Data.HasData<int>("prevEpisode")) {
            prevEpisode = Data.TryGetData<int>("prevEpisode");
        }
		mYesNoDialog = mCurrentObject.GetComponentInChildren<YesNoDialog>();
        mYesNoDialog.OnButtonClick += DialogButtonClick;
		mOkDialog = mCurrentObject.GetComponentInChildren<OkDialog>();
		GuiButton[] buttons = mCurrentObject.GetComponentsInChildren<GuiButton>();
		// Single throws if no child button, or more than one, has this name.
		mLeft = buttons.Single(g => g.name == "Left");
		mRight = buttons.Single(g => g.name == "Right");
		mEpisodes = Data.TryGetData<LevelsSet>("Episodes");
		// The list order room1..room6 maps to indices 0..5, which SetCurRoom relies on.
		mRoomButtons.Add(buttons.Single(g => g.name == "room1"));
		mRoomButtons.Add(buttons.Single(g => g.name == "room2"));
		mRoomButtons.Add(buttons.Single(g => g.name == "room3"));
		mRoomButtons.Add(buttons.Single(g => g.name == "room4"));
		mRoomButtons.Add(buttons.Single(g => g.name == "room5"));
		mRoomButtons.Add(buttons.Single(g => g.name == "room6"));
		mUnlockButton = buttons.Single(g => g.name == "unlock");
		// Indexes Episodes[0] for the level count, so at least one episode must exist.
		mUnlockButton.gameObject.SetActive(!OptionsManager.Instance.mLevelsOpened && !ProfileManager.Instance.GetCurProfile().AllLevelsOpened(mEpisodes.Episodes.Count, mEpisodes.Episodes[0].Levels.Count));
		if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM) {
			mUnlockButton.gameObject.SetActive(false);
		}
        // Room numbers are the episode index plus one. When a previous episode is stored, the
        // camera is first set to its room and then to the current one.
        if (prevEpisode == -1) {
            mManager.LookAtRoom(mCurEpisode + 1, false);
        }
        else {
            mManager.LookAtRoom(prevEpisode + 1, true);
            mManager.LookAtRoom(mCurEpisode + 1, prevEpisode == mCurEpisode);
        }
		SetButtons();
		mDoors = mManager.GetEpisodeDoors();

		int openCount = 0;
		// The star total is read once here; EpisodeAvailable compares against this cached value.
		mCurStars = ProfileManager.Instance.GetCurProfile().GetCurStars(0, mEpisodes.Episodes.Count);
		for (int episode = 0; episode < mEpisodes.Episodes.Count; episode++) {
			bool availableNow = EpisodeAvailable(episode) || OptionsManager.Instance.mLevelsOpened;
			if (availableNow) {
				openCount++;
			}
			int needStars = mEpisodes.Episodes[episode].NeedToOpen;
			// Every door matching this episode gets the star requirement and the lock state; doors
			// matching no episode keep their values.
			foreach (EpisodeDoor door in mDoors) {
				if (door.mCurEpisode == episode) {
					door.mStarsNeed = needStars;
					door.mIsClosed = !availableNow;
				}
			}
		}
		GuiNumbers[] nums = mCurrentObject.GetComponentsInChildren<GuiNumbers>();
		foreach (GuiNumbers gui in nums) {
			if (gui.name == "Stars") {
				gui.mText = mCurStars.ToString();
				gui.Resize();
				break;
			}
		}
		// A first run is detected by there being no finished levels in episode 0.
		if (ProfileManager.Instance.GetCurProfile().GetDoneLevels(0).Count == 0) {	//	first run
			mManager.PlayHelpEffect();
		}
	}

	public void UnlockAllDoors() {
		foreach (EpisodeDoor door in mDoors) {
			door.mIsClosed = false;
		}
	}

	private void OnGUI() {
		base.OnGUI();
		// All input is ignored while a purchase is pending, a door pick awaits the manager, or a
		// dialog is open.
		if (mLockGUI) {
			return;
		}
		if (mCurClicked != null) {
			return;
		}
		if (mYesNoDialog.Active) {
			return;
		}
		if (mOkDialog.Active) {
			return;
		}
		if (Event.current.type == EventType.MouseDrag) {
			// A drag is only started while the manager reports IsStay; until then every drag event
			// just returns here.
			if (!mCoordInitial.HasValue) {
				//	start camera moving
				if (mManager.IsStay()) {
					mCoordInitial = Input.mousePosition.x;
					mCoordLast = Input.mousePosition.x;
				}
				return;
			}
			float curCoord = mCoordLast - Input.mousePosition.x;
			mManager.SetCameraOffsetAngle(curCoord / 20.0f);
		}
		if (Event.current.type == EventType.MouseUp) {
			//	click on door
			if (mManager.IsStay()) {
				// A release picks a door only while the camera is stationary, and this also
				// happens after a drag.
				mCurClicked = ClickOnDoor();
			}
			if (mCurClicked != null) {
				mManager.CurRoomSelected(EpisodeAvailable(mCurClicked.mCurEpisode));
			}
			//	release camera
			if (!mCoordInitial.HasValue) {
				return;
			}
			// Runs only when a drag was started, and refreshes the arrow buttons for the room the
			// camera settled on.
			mManager.ReleaseCameraOffsetAngle();
			SetButtons();
			mCoordInitial = null;
		}
	}

    private void DialogButtonClick(bool _result)
    {
        // Only a yes answer starts the purchase.
        if (!_result) {
            return;
        }
		if (mConnectionDialog != null) {
			mConnectionDialog.SetActive(true);
		}
		mLockGUI = true;
        // Subscribed with += here and removed in OnOperationComplete, so repeated purchases do not
        // stack handlers.
        InAppPurchase.Instance.mOnOperationComplete += OnOperationComplete;
        InAppPurchase.Instance.Buy(OptionsManager.LevelsOpenedId);
    }

	private void OnOperationComplete() {
		mLockGUI = false;
        InAppPurchase.Instance.mOnOperationComplete -= OnOperationComplete;
		if (mConnectionDialog != null) {
			mConnectionDialog.SetActive(false);
		}
	}

    private void OnLevelsOpened() {
        Debug.Log("OnLevelsOpened");
        UnlockAllDoors();
        if (mUnlockButton != null) {
            mUnlockButton.gameObject.active = false;
        }
    }
	
	/// <summary>
	/// Clears mCurClicked even when GoToEpisode only shows a locked dialog, so input resumes either
	/// way.
	/// </summary>
	private void OnDoorOpened(int _episodeNum) {
		if (mCurClicked == null) {
			Debug.LogWarning("Call OnDoorOpened with null mCurClicked");
			return;
		}
		GoToEpisode(_episodeNum);
		mCurClicked = null;
	}

	private bool EpisodeAvailable(int _episodeNum) {
		if (OptionsManager.Instance.mLevelsOpened) {
			return true;
		}
		// Episode 0, or any negative index, is always open.
		if (_episodeNum <= 0) {
			return true;
		}
		int needStars = mEpisodes.Episodes[_episodeNum].NeedToOpen;
		// For example, NeedToOpen 30 with 25 stars returns false.
		bool result = mCurStars >= needStars;
		return result;
	}

	private void GoToEpisode(int _episodeNum) {
		// mCurEpisode is updated even when the episode turns out to be locked.
		mCurEpisode = _episodeNum;
		if (mCurEpisode > 0) {
			if (!EpisodeAvailable(_episodeNum) && !OptionsManager.Instance.mLevelsOpened) {
				// OEM builds get an OK-only message with no purchase offer.
				if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM) {
					mOkDialog.SetData("You don't have enough stars. Earn more by playing the levels.");
					mOkDialog.SetActive(true);
				}
				else {
                    string price = InAppPurchase.Instance.GetIAPPrice(OptionsManager.LevelsOpenedId);
                    mYesNoDialog.SetData("You don't have enough stars. Earn more by playing the levels, or unlock all levels for " + price + ".");
					mYesNoDialog.SetActive(true);
				}
				return;
			}
		}
		// Stores the episode, saves it as the profile's last episode, then closes the screen.
		mScreenData.AddData<Episode>("episode", mEpisodes.Episodes[mCurEpisode]);
		mScreenData.AddData<int>("curEpisode", mCurEpisode);
		ProfileManager.Instance.GetCurProfile().mLastEpisode = mCurEpisode;
		ProfileManager.Instance.SaveProfile();
		CloseScreen();
	}

	private void UnlockAll() {
		if (mYesNoDialog.Active) {
			return;
		}
		// OEM builds never offer the purchase.
		if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM) {
			return;
		}
        string price = InAppPurchase.Instance.GetIAPPrice(OptionsManager.LevelsOpenedId);
        mYesNoDialog.SetData("Unlock all levels for " + price + "?");
		mYesNoDialog.SetActive(true);
	}

	private EpisodeDoor ClickOnDoor() {
		Ray ray = mManager.CurCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		EpisodeDoor result = null;
		// Returns the first hit in array order whose object or children hold an EpisodeDoor.
		foreach (RaycastHit hit in hits) {
			result = hit.collider.gameObject.GetComponentInChildren<EpisodeDoor>();
            if (result != null) {
				return result;
			}
		}
		return null;
	}

	private void SetButtons() {
		mLeft.enabled = mManager.PrevEnabled();
		mRight.enabled = mManager.NextEnabled();
	}

	private void MoveLeft() {
		mManager.LookAtPrevRoom();
		SetButtons();
	}

	private void MoveRight() {
		mManager.LookAtNextRoom();
		SetButtons();
	}

	private void SetCurRoom(int _roomNum) {
		for (int i = 0; i < mRoomButtons.Count; i++) {
			// _roomNum is a 0-based index; for example, 2 disables room3 and enables the rest.
			mRoomButtons[i].SetEnabled(i != _roomNum);
		}
	}
	
	public override void OnEscape()
    {
		base.OnEscape();
		mManager.LookAtMainMenu();
		// Drops the screen data before closing, the same as the back button.
		mScreenData = null;
		CloseScreen();
	}

	public override bool OnClick(string _buttonId)
    {
		if (mLockGUI) {
			return false;
		}
		if (mCurClicked != null) {
			return false;
		}
		if (mYesNoDialog.Active) {
			return false;
		}

        switch (_buttonId) {
		    case "back":
			    mManager.LookAtMainMenu();
			    mScreenData = null;
			    CloseScreen();
			    break;
		    case "Left":
			    MoveLeft();
			    break;
		    case "Right":
			    MoveRight();
			    break;
		    case "unlock":
			    UnlockAll();
			    break;
            default:
                return false;
        }

        return false;
	}
}
