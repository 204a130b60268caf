/*
 * Counts the profile's current score up onto the finalScore label. Update waits three seconds,
 * then moves points from mCurScore into mFinalScore at a fixed rate and enables the next button
 * once nothing is left. Leaving by next or escape puts the profile's score into new screen data as
 * player_scores and closes the screen.
 */
using UnityEngine;

public class FinalResultScreen : BaseGameScreen {

    public FinalResultScreen()
    {
        mPrefabId = "Prefabs/GUI/Screens/FinalResult";
    }

    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);
        mScreenData = new GameScreenData();
        mCurScore = ProfileManager.Instance.GetCurProfile().CurScores;
    }

	private GuiLabel mScore;
	private GuiLabel mRavels;
	private GuiButton mNext;
	private float mFinalScore;
	private float mCurScore;
	private float mWaitTime = 3.0f;
	private float mSpeed;

	public void Start () {
		base.Start();
		// The rate comes from the starting amount, so the count takes about three seconds whatever
		// the score; for example, 900 gives 300 per second.
		mSpeed = mCurScore / 3.0f;	//	3 secs to count earning scores
		GuiLabel[] labels = mCurrentObject.GetComponentsInChildren<GuiLabel>();
		foreach (GuiLabel label in labels) {
			if (label.name == "ballResult") {
				mRavels = label;
				mRavels.mText = "100500";
			}
			if (label.name == "finalScore") {
				mScore = label;
				mScore.mText = Mathf.RoundToInt(mFinalScore).ToString();
			}
		}
		{
		    GuiButton[] buttons = mCurrentObject.GetComponentsInChildren<GuiButton>();
		    foreach (GuiButton btn in buttons) {
		        if (btn.name == "next") {
		            mNext = btn;
		        }
		    }
		}
	}

	public void Update () {
		base.Update();
		if (mWaitTime > 0) {
			mWaitTime -= Time.deltaTime;
			return;
		}
		if (mCurScore > 0) {
			float speed = mSpeed * Time.deltaTime;
			// The last step is clamped to what remains. For example, with 5 left and a step of 8,
			// only 5 is moved, so mCurScore ends at exactly 0.
			if (mCurScore - speed < 0) {
				speed = mCurScore;
			}
			mFinalScore += speed;
			mCurScore -= speed;
			mScore.mText = Mathf.RoundToInt(mFinalScore).ToString();
			if (mCurScore <= 0) {
				mNext.SetEnabled(true);
			}
			mRavels.mText = "100500";
		}
	}
	
	public override bool OnClick(string _buttonId) {
        switch (_buttonId) {
		    case "next":
			    mScreenData.AddData<int>("player_scores", ProfileManager.Instance.GetCurProfile().CurScores);
			    CloseScreen();
			    break;
            default:
                return false;
        }

        return true;
	}
	
	public override void OnEscape()
    {
		base.OnEscape();
		mScreenData.AddData<int>("player_scores", ProfileManager.Instance.GetCurProfile().CurScores);
		CloseScreen();
	}
}
