/*
 * Shows achievement pop-ups one at a time. ShowAchievement queues an id unless it is already
 * waiting. When no pop-up exists, Update dequeues one, instantiates the AchievementScreen prefab
 * with that id's icon and name, and steps it through start animation, end animation and
 * destruction, advancing each time the panel's animation stops. Start must run first, since it
 * loads the prefab and creates the queue and the id table. Ids absent from the table are dropped
 * without a pop-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementGUIManager : MonoBehaviour
{
    /// <summary>
    /// Loaded once in Start and instantiated for each pop-up.
    /// </summary>
    private UnityEngine.Object mPrefab;
    private Dictionary<string, AchievementData> mAchievementsData;
    private GameObject mGUIObject;
    private GuiPanel mGUIObjectPanel;
    /// <summary>
    /// Deduplication checks only ids still waiting, so an id already shown or on screen can be
    /// queued again.
    /// </summary>
    private Queue<string> mAchievementsQueue;

    private enum GUIState
    {
        NONE,
        SHOW,
        HIDE
    }

    private class AchievementData
    {
        public string mIconId;
        public string mName;

        public AchievementData(string _icon, string _name)
        {
            mIconId = _icon;
            mName = _name;
        }
    }

    /// <summary>
    /// Cycles NONE, SHOW, HIDE and back to NONE for each pop-up.
    /// </summary>
    private GUIState mGUIState;

    public void Start()
    {
        mPrefab = Resources.Load("Prefabs/GUI/Screens/AchievementScreen");

        mAchievementsQueue = new Queue<string>();

        // Keys must be unique: Dictionary.Add throws on a duplicate id.
        mAchievementsData = new Dictionary<string, AchievementData>();

        // 1 page
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_01", new AchievementData("GUI/Achivement_01", "Wake up!")); 
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_02", new AchievementData("GUI/Achivement_01", "Cat Food"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_03", new AchievementData("GUI/Achivement_01", "Play Time"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_04", new AchievementData("GUI/Achivement_01", "Store Cupboard"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_05", new AchievementData("GUI/Achivement_01", "Yard Cat"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_06", new AchievementData("GUI/Achivement_01", "Attic complete"));

        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_07", new AchievementData("GUI/Achivement_01", "Perfect Hall"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_08", new AchievementData("GUI/Achivement_01", "Perfect Kitchen"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_09", new AchievementData("GUI/Achivement_01", "Perfect Playroom"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_10", new AchievementData("GUI/Achivement_01", "Perfect Storeroom"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_11", new AchievementData("GUI/Achivement_01", "Perfect Yard"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_12", new AchievementData("GUI/Achivement_01", "Perfect Attic"));

        // 2 page
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_13", new AchievementData("GUI/Achivement_02", "Sleepy Kitty"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_14", new AchievementData("GUI/Achivement_02", "Cat-like Reflexes"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_15", new AchievementData("GUI/Achivement_02", "Perpetual Motion"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_16", new AchievementData("GUI/Achivement_02", "Never Give Up!"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_17", new AchievementData("GUI/Achivement_02", "Never Surrender!"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_18", new AchievementData("GUI/Achivement_02", "Happy Kitty"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_19", new AchievementData("GUI/Achivement_02", "Curiosity is Harmless"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_20", new AchievementData("GUI/Achivement_02", "I get the hint"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_21", new AchievementData("GUI/Achivement_02", "Cosy Portal"));
        mAchievementsData.Add("YOUR_ACHIEVEMENT_ID_22", new AchievementData("GUI/Achivement_02", "Push the Button"));
    }

    public void Update()
    {
        // At most one pop-up exists; the next id waits until the current one is destroyed and
        // cleared.
        if (mAchievementsQueue.Count > 0 && mGUIObject == null)
        {
            ShowGUI(mAchievementsQueue.Dequeue());
        }

        // Each step waits for the panel's current animation to finish, so a pop-up stays only as
        // long as its start animation plus its end animation.
        if (mGUIObject != null && !mGUIObjectPanel.AnimationPlaying)
        {
            if (mGUIState == GUIState.NONE)
            {
                mGUIObjectPanel.PlayAnimation(mGUIObjectPanel.mStartAnimation);
                mGUIState = GUIState.SHOW;
            }
            else if (mGUIState == GUIState.SHOW)
            {
                mGUIObjectPanel.PlayAnimation(mGUIObjectPanel.mEndAnimation);
                mGUIState = GUIState.HIDE;
            }
            else if (mGUIState == GUIState.HIDE)
            {
                mGUIState = GUIState.NONE;

                // Destroy takes effect at the end of the frame, but clearing the references lets
                // the next queued id be shown on the next Update.
                Destroy(mGUIObject);

                mGUIObject = null;
                mGUIObjectPanel = null;
            }
        }
    }

    public void ShowAchievement(string _id)
    {
        Debug.Log("Show achievement UI");

        // Null or empty ids are ignored, though the log line above still prints.
        if (string.IsNullOrEmpty(_id))
        {
            return;
        }

        if (!mAchievementsQueue.Contains(_id))
        {
            mAchievementsQueue.Enqueue(_id);
        }
    }

    private void ShowGUI(string _id)
    {
        AchievementData data;
        // An unknown id creates nothing, so Update dequeues the next id on the following frame.
        if (!mAchievementsData.TryGetValue(_id, out data))
        {
            return;
        }

        mGUIObject = Instantiate(mPrefab) as GameObject;

        mGUIObjectPanel = mGUIObject.GetComponent<GuiPanel>();

        // 2. icon
        GuiPanel icon = mGUIObject.transform.Find("AchievementIcon").gameObject.GetComponent<GuiPanel>();
        icon.mTexture = Resources.Load(data.mIconId) as Texture;

        // 2. text
        GuiLabel text = mGUIObject.transform.Find("AchievementName").gameObject.GetComponent<GuiLabel>();
        text.mText = data.mName;

        // Keeps the pop-up alive across scene loads so its animation cycle can finish.
        DontDestroyOnLoad(mGUIObject);
    }
}
