/*
 * Asks for a one-to-five star rating and keeps the answer in the PlayerPrefs key rated. There, -1
 * means do not ask again and other values count postponements. Ratings of 1 to 3 are thanked in
 * place: the thanks panel replaces the main one, and Update closes the screen two seconds later.
 * Ratings of 4 and 5 open the store page and close at once, and the two opt-out buttons close
 * after updating the key. Each rating is also sent as a rateResult event through Statistic.
 */
using UnityEngine;

public class RateUsScreen : BaseGameScreen
{
    private GuiButton _star1;
    private GuiButton _star2;
    private GuiButton _star3;
    private GuiButton _star4;
    private GuiButton _star5;

    private GuiButton _never;
    private GuiButton _later;

    private GuiPanel _thx;
    private GuiPanel _main;

    /// <summary>
    /// Set by the first click, so only one answer is taken.
    /// </summary>
    private bool _lockGui;

    private bool _playThx;
    /// <summary>
    /// Time.time after which Update closes the thanks view; BadRating sets it.
    /// </summary>
    private float _endTime;

    public RateUsScreen() { mPrefabId = "Prefabs/GUI/Screens/RateUsScreen"; }

    public void    Start()
    {
        base.Start();

        foreach (GuiButton one in mCurrentObject.GetComponentsInChildren<GuiButton>())
        {
            if (one.name == "Star1") { _star1 = one; }
            else if (one.name == "Star2") { _star2 = one; }
            else if (one.name == "Star3") { _star3 = one; }
            else if (one.name == "Star4") { _star4 = one; }
            else if (one.name == "Star5") { _star5 = one; }
            else if (one.name == "dontAsk") { _never = one; }
            else if (one.name == "notnow") { _later = one; }
        }

        foreach (GuiPanel one in mCurrentObject.GetComponentsInChildren<GuiPanel>())
        {
            if (one.name == "panelThx") { _thx = one; }
            else if (one.name == "panel") { _main = one; }
        }

        _endTime = Time.time;
        _thx.gameObject.SetActive(false);
    }
    
    public void    Update()
    {
        base.Update();

        if (_playThx)
        {
            if (Time.time > _endTime)
            {
                _playThx = false;
                CloseScreen();
            }
        }
    }

    public override void    SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);
        mScreenData = _data;
    }
    
    public override bool OnClick(string _buttonId)
    {
        if( _lockGui )
            return false;

        // rated is read before any change, so notnow can increment the stored count.
        int rated = PlayerPrefs.GetInt("rated",0);
        _lockGui = true;
        
        // Buttons are matched by the digit in their id; dontAsk and notnow contain no digit.
        if (_buttonId.Contains("1"))
        {
            SendStat(1);
            BadRating();
            return true;
        }

        if (_buttonId.Contains("2"))
        {
            SendStat(2);
            BadRating();
            return true;
        }

        if (_buttonId.Contains("3"))
        {
            SendStat(3);
            BadRating();
            return true;
        }

        // Ratings 4 and 5 do not return; they fall through to the save and close below.
        if (_buttonId.Contains("4"))
        {
            SendStat(4);
            PlayerPrefs.SetInt("rated", -1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        }

        if (_buttonId.Contains("5"))
        {
            SendStat(5);
            PlayerPrefs.SetInt("rated", -1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        }

        if (_buttonId == "dontAsk")
        {
            PlayerPrefs.SetInt("rated", -1);
        }

        // A stored -1 stays -1. Otherwise Not now adds one, so 2 becomes 3.
        if (_buttonId == "notnow" && rated >=0)
        {
            PlayerPrefs.SetInt("rated", rated + 1);
        }

        PlayerPrefs.Save();

        CloseScreen();
        return true;
    }

    private void BadRating()
    {
        // -1 marks the player as rated, which stops further postponement counting.
        PlayerPrefs.SetInt("rated", -1);

        _playThx = true;
        _thx.gameObject.SetActive(true);
        _main.gameObject.SetActive(false);

        // Two seconds of thanks before Update closes the screen.
        _endTime = Time.time + 2;

        PlayerPrefs.Save();
    }

    private void SendStat(int count)
    {
        System.Collections.Generic.Dictionary<string, object> eventDic = new 
            System.Collections.Generic.Dictionary<string, object>();
        eventDic.Add("star", count);
        Statistic.SendEvent("rateResult", eventDic);
    }


    public override void OnEscape()
    {
        base.OnEscape();
        mScreenData.AddData("selection", "Back");
        CloseScreen();
    }
}
