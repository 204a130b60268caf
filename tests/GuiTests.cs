/*
 * Each test boots the game, adds a Probe screen and builds controls with Gui, which wires each
 * control while its object is inactive, then activates it and hands it the probe. Input goes
 * through the engine's pointer and typing events, with Play.Run or Play.Tap stepping frames
 * between them. Results are read from Probe.Log, the rects and texts in Engine.Drawn, and control
 * fields. mScreen is static state that Begin sets, so Begin (or a direct assignment) must come
 * before any Gui call. Unless a test resizes the screen, it is 1024 x 768, and a frame advances
 * 1/30 s.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The Gui controls on a screen of our own (beside the main menu), driven by the engine's pointer events and frames
public class GuiTests
{
	/// <summary>
	/// Keeps every callback its controls make as a line in Log, such as "begin Go" then "click Go"
	/// for a press, or "Sound True" for a check. Both click handlers return true.
	/// </summary>
	public class Probe : BaseGameScreen
	{
		public List<string> Log = new List<string>();

		new void Start()
		{
		}

		public override bool OnClickBegin(string _id) { Log.Add("begin " + _id); return true; }
		public override bool OnClick(string _id) { Log.Add("click " + _id); return true; }
		public override void OnChecked(string _id, bool _checked) { Log.Add(_id + " " + _checked); }
		public override void OnChecked(string _id, int _index) { Log.Add(_id + " " + _index); }
	}

	/// <summary>
	/// Gui passes this screen to each control, so it must be set first.
	/// </summary>
	static Probe mScreen;

	static void Begin()
	{
		Play.Start();
		mScreen = new GameObject("Probe").AddComponent<Probe>();
	}

	// a control of the screen, wired before it wakes
	static T Gui<T>(string _name, float _x, float _y, float _w, float _h, System.Action<T> _wire = null, GameObject _parent = null) where T : GuiElement
	{
		GameObject go = new GameObject(_name);
		// The object stays inactive until the rect and _wire's fields are set, so the control
		// wakes with them.
		go.active = false;
		if (_parent != null)
		{
			go.transform.parent = _parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		T gui = go.AddComponent<T>();
		gui.mGuiRect = new Rect(_x, _y, _w, _h);
		if (_wire != null)
			_wire(gui);
		go.active = true;
		// SetData ties the control to the probe, whose Log then receives its events.
		gui.SetData(mScreen);
		return gui;
	}

	/// <summary>
	/// Only the name matters: Play.Drew and Engine.Drawn show a texture by it.
	/// </summary>
	static Texture Tex(string _name) { return new Texture2D(4, 4) { name = _name }; }

	/// <summary>
	/// Gives x,y,width,height as a string for comparing, such as "824,360,400,160".
	/// </summary>
	static string R(Rect _r) { return _r.x + "," + _r.y + "," + _r.width + "," + _r.height; }

	static string R(GuiElement _gui) { return R(new Rect(_gui.X, _gui.Y, _gui.Width, _gui.Height)); }

	/// <summary>
	/// One frame after the down and one after the up, so the control handles each event on its own
	/// frame.
	/// </summary>
	static void Press(float _x, float _y, float _upX, float _upY)
	{
		Engine.PointerDown(_x, _y);
		Play.Run(1);
		Engine.PointerUp(_upX, _upY);
		Play.Run(1);
	}

	[Fact]
	public void ControlsScaleWithScreenHeightTheirTransformAndTheirParentsScale()
	{
		Play.Start(false);
		// 1536 high against 768 gives Core.YRate 2, so the controls come out twice their size.
		Screen.SetResolution(2048, 1536, true);
		Play.Until<StartScreen>();
		Play.Frames(0.5f);
		Assert.Equal(2.0f, Core.YRate);
		Assert.Equal("824,360,400,160", R(Play.Find<GuiButton>("Play")));
		Assert.Contains(Engine.Drawn, d => d.Text == "Play" && R(d.Rect) == "824,360,400,160");

		// 100 at 50, doubled by the screen to 200 at 100, moved a quarter of 2048 right, then doubled about its centre
		mScreen = new GameObject("Probe").AddComponent<Probe>();
		GuiPanel frame = Gui<GuiPanel>("Frame", 50, 50, 100, 100, p =>
		{
			p.transform.position = new Vector3(0.25f, 0, 0);
			p.transform.localScale = new Vector3(2, 2, 1);
		});
		// Inner's 60,60,20,20 doubles to 120,120,40,40 and moves right to 632,120. It sits 80 left
		// of and above the frame's centre, 712,200, and that offset doubles to 160, giving
		// 552,40,80,80.
		GuiButton inner = Gui<GuiButton>("Inner", 60, 60, 20, 20, b => b.mDrawOrder = 15, frame.gameObject);
		Play.Run(2);
		Assert.Equal("512,0,400,400", R(frame));
		Assert.Equal("552,40,80,80", R(inner));	// twice the size, twice as far from the frame's centre
		Play.Tap(652, 140);	// where it would be unscaled
		Assert.Empty(mScreen.Log);
		// 592,80 lies inside 552..632 by 40..120, so Inner gets both begin and click.
		Play.Tap(592, 80);
		Assert.Equal(new[] { "begin Inner", "click Inner" }, mScreen.Log);
	}

	[Fact]
	public void ButtonClicksOnlyWhenPressedAndReleasedInsideWhileEnabled()
	{
		Begin();
		GuiButton button = Gui<GuiButton>("Go", 700, 400, 200, 100, b =>
		{
			b.mText = "Go";
			b.mTexture = Tex("up");
			b.mPressedTexture = Tex("down");
			b.mDisabledTexture = Tex("off");
		});
		Play.Run(1);
		Assert.True(Play.Drew("up") && Play.Drew("Go"));
		// A down inside gives begin and the pressed texture. The up inside gives click and the
		// normal texture again.
		Engine.PointerDown(800, 450);
		Play.Run(1);
		Assert.Equal(new[] { "begin Go" }, mScreen.Log);
		Assert.True(Play.Drew("down"));
		Engine.PointerUp(800, 450);
		Play.Run(1);
		Assert.Equal(new[] { "begin Go", "click Go" }, mScreen.Log);
		Assert.True(Play.Drew("up"));

		mScreen.Log.Clear();
		Press(800, 450, 950, 450);	// released outside
		Assert.Equal(new[] { "begin Go" }, mScreen.Log);
		Assert.True(Play.Drew("up"));
		Press(650, 450, 800, 450);	// pressed outside
		// A press outside adds not even a begin: the log still holds only the previous press's
		// begin.
		Assert.Equal(new[] { "begin Go" }, mScreen.Log);

		// Disabled, the button draws its off texture, and a full press inside adds nothing.
		button.SetEnabled(false);
		Play.Run(1);
		Assert.True(Play.Drew("off"));
		Press(800, 450, 800, 450);
		Assert.Equal(new[] { "begin Go" }, mScreen.Log);
		button.SetTextures(Tex("new"), Tex("newDown"));	// none for disabled: the normal one
		Play.Run(1);
		Assert.True(Play.Drew("new"));

		// disabled and enabled again while its show animation plays: enabled after it
		GuiButton shown = Gui<GuiButton>("Shown", 700, 550, 200, 100, b =>
		{
			Animation animation = b.gameObject.AddComponent<Animation>();
			animation.playAutomatically = false;
			animation.AddClip(new AnimationClip("In", 0.5f), "In");
			b.mStartAnimation = "In";
		});
		Play.Run(1);
		// Off and on again before the half-second In clip (15 frames) ends. After 20 frames it
		// must still be on.
		shown.SetEnabled(false);
		shown.SetEnabled(true);
		Play.Run(20);
		Assert.True(shown.mEnabled);
	}

	[Fact]
	public void CheckBoxTogglesOnReleaseInsideAndRadioButtonChecksTheButtonOrTextPressed()
	{
		Begin();
		GuiCheckBox box = Gui<GuiCheckBox>("Sound", 700, 450, 60, 60, c =>
		{
			c.mText = "Sound";
			c.mTextPosition = new Rect(20, 0, 100, 60);
			c.mTexture = Tex("box");
			c.mCheckedImage = Tex("tick");
			c.mPressedImage = Tex("press");
			c.mPressedImage2 = Tex("press2");
		});
		Play.Run(1);
		Assert.True(Play.Drew("box"));
		// The text is offset from the box: 700 + 60 wide + 20 = 780.
		Assert.Contains(Engine.Drawn, d => d.Text == "Sound" && R(d.Rect) == "780,450,100,60");
		Engine.PointerDown(730, 480);
		Play.Run(1);
		// A press only changes the image; the toggle and its callback wait for the release.
		Assert.True(Play.Drew("press") && mScreen.Log.Count == 0);
		Engine.PointerUp(730, 480);
		Play.Run(1);
		Assert.True(box.mChecked && Play.Drew("tick"));
		Engine.PointerDown(730, 480);
		Play.Run(1);
		// On a checked box, the press shows press2.
		Assert.True(Play.Drew("press2"));
		Engine.PointerUp(900, 480);	// released outside
		Play.Run(1);
		Assert.True(box.mChecked && Play.Drew("tick"));
		Press(730, 480, 730, 480);
		// Only the two releases inside are logged: True from the first and False from Press. The
		// release outside left no entry.
		Assert.Equal(new[] { "Sound True", "Sound False" }, mScreen.Log);
		box.SetEnabled(false);
		Press(730, 480, 730, 480);
		// Disabled, a full press leaves it unchecked.
		Assert.False(box.mChecked);

		// three 50 x 50 buttons 10 apart, centred in the rect (at y 165, 225, 285), their texts 10 to the right
		mScreen.Log.Clear();
		GuiRadioButton radio = Gui<GuiRadioButton>("Level", 700, 100, 200, 300, r =>
		{
			r.mText = new List<string> { "Easy", "Hard", "Mad" };
			r.mButtonWidth = r.mButtonHeight = 50;
			r.mButtonsOffset = 10;
			r.mTextPosition = new Rect(10, 0, 100, 50);
			r.mCheckedImage = Tex("dot");
		});
		Play.Run(1);
		Assert.Contains(Engine.Drawn, d => d.Text == "dot" && R(d.Rect) == "700,165,50,50");
		// The text of the third button is at 700 + 50 + 10 = 760, on its row at 285.
		Assert.Contains(Engine.Drawn, d => d.Text == "Mad" && R(d.Rect) == "760,285,100,50");
		Press(725, 300, 725, 300);
		Press(800, 250, 800, 250);	// the text of the second
		Press(725, 220, 725, 220);	// between two
		Press(725, 120, 725, 120);	// above them
		// 725,300 lies in the third button (285..335), giving Level 2. 800,250 is on the second's
		// text (225..275), giving Level 1. 220 falls in the gap from 215 to 225, and 120 is above
		// 165, so neither of those logs.
		Assert.Equal(new[] { "Level 2", "Level 1" }, mScreen.Log);
		Assert.Contains(Engine.Drawn, d => d.Text == "dot" && R(d.Rect) == "700,225,50,50");
	}

	[Fact]
	public void TextFieldDropsBadSymbolsFromWhatIsTyped()
	{
		Begin();
		GuiTextField field = Gui<GuiTextField>("Name", 700, 100, 300, 50, t =>
		{
			t.mText = "Kit";
			t.mBabSymbols = new[] { "#", " " };
		});
		Play.Run(1);
		// # and the space are dropped, so ty1 is added to Kit.
		Engine.Type("ty #1");
		Play.Run(2);
		Assert.Equal("Kitty1", field.mText);
		Assert.True(Play.Drew("Kitty1"));
	}

	[Fact]
	public void ScrollerFollowsTheDragWithinItsLimitsAndAutoScrollerWrapsAndPauses()
	{
		Begin();
		GameObject list = new GameObject("List");
		list.active = false;
		GuiScroller scroller = list.AddComponent<GuiScroller>();
		scroller.mXScroll = true;
		scroller.mMaxX = 0.05f;
		scroller.mMinY = -0.5f;
		list.active = true;
		GuiButton item = Gui<GuiButton>("Item", 850, 450, 100, 50, b => b.mIsDinamic = true, list);
		Play.Run(1);
		Engine.PointerDown(900, 400);
		Play.Run(1);
		Engine.PointerMove(900, 300);
		Play.Run(1);
		// A 100-pixel drag up gives -100/768 of the screen height. x stays at 0 because the
		// pointer did not move sideways.
		Assert.Equal(-100.0f / 768, list.transform.position.y, 4);
		Assert.Equal(0.0f, list.transform.position.x);
		Engine.PointerMove(1000, 0);
		Play.Run(1);
		Engine.PointerUp(1000, 0);
		Play.Run(1);
		// The drag to 1000,0 goes past both limits, so x stops at mMaxX 0.05 and y at mMinY -0.5.
		Assert.Equal(new Vector3(0.05f, -0.5f, 0), list.transform.position);
		// The item moves by 0.05 x 1024 = 51.2 to 901.2 and by 0.5 x 768 = 384 up to 66.
		Assert.Equal("901.2,66,100,50", R(item));

		GameObject ticker = new GameObject("Ticker");
		ticker.active = false;
		GuiAutoScroller auto = ticker.AddComponent<GuiAutoScroller>();
		auto.mAutoScrollDirection = GuiAutoScroller.ScrollDirection.VERTICAL;
		auto.mSpeed = 0.3f;
		auto.mMaxY = 0.2f;
		auto.mPauseTime = 1.0f;
		ticker.active = true;
		Play.Run(10);	// 0.01 a frame
		Assert.Equal(0.1f, ticker.transform.position.y, 3);
		Play.Run(14);	// past the limit at 0.2: back to the start, and a pause
		Assert.Equal(0.0f, ticker.transform.position.y);
		// This is still inside the one-second pause, about 30 frames at 1/30 s.
		Play.Run(25);
		Assert.Equal(0.0f, ticker.transform.position.y);
		Play.Run(10);
		Assert.InRange(ticker.transform.position.y, 0.02f, 0.12f);
		// A pointer held anywhere stops the ticker. It moves on after the release.
		Engine.PointerDown(100, 100);
		Play.Run(1);
		float y = ticker.transform.position.y;
		Play.Run(10);
		Assert.Equal(y, ticker.transform.position.y);
		Engine.PointerUp(100, 100);
		Play.Run(3);
		Assert.True(ticker.transform.position.y > y);
	}

	[Fact]
	public void NumbersAreAnchoredInTheirRect()
	{
		Begin();
		Gui<GuiNumbers>("TopLeft", 700, 100, 100, 40, n => n.mText = "12");
		Gui<GuiNumbers>("Centre", 700, 200, 100, 40, n => { n.mText = "12"; n.mAnchor = TextAnchor.MiddleCenter; });
		Gui<GuiNumbers>("BottomRight", 700, 300, 100, 40, n => { n.mText = "1 2"; n.mAnchor = TextAnchor.LowerRight; });
		Play.Run(1);
		string[] ones = Engine.Drawn.Where(d => d.Text.EndsWith("numbers/1")).Select(d => R(d.Rect)).ToArray();
		string[] twos = Engine.Drawn.Where(d => d.Text.EndsWith("numbers/2")).Select(d => R(d.Rect)).ToArray();
		// 1 x 1 digits: a space is 10 wide
		Assert.Equal(new[] { "700,100,1,40", "749,219.5,1,40", "788,339,1,40" }, ones);
		// "12" is 2 wide, so centred it starts at 700 + 49 = 749. Vertically, the 1-high digit is
		// placed (40 - 1) / 2 = 19.5 down but drawn 40 high. "1 2" is 1 + 10 + 1 = 12 wide, so it
		// ends at 800: the 1 at 788, the 2 at 799, and the top at 300 + 40 - 1 = 339.
		Assert.Equal(new[] { "701,100,1,40", "750,219.5,1,40", "799,339,1,40" }, twos);
	}

	// the frame's cell in its texture (the stand-in doesn't record texture coordinates)
	static string Cell(GuiButton _button)
	{
		// mCurRect is private, so it is read by reflection.
		FieldInfo rect = typeof(GuiAnimation).GetField("mCurRect", BindingFlags.NonPublic | BindingFlags.Instance);
		Rect r = (Rect)rect.GetValue(_button.mAnimation);
		return r.x + "," + r.y;
	}

	[Fact]
	public void AnimatedButtonStepsThroughItsCellsRowByRowAndLoopsUnlessOneShot()
	{
		Begin();
		GuiButton loop = Gui<GuiButton>("Loop", 700, 100, 50, 50, b =>
		{
			b.mTexture = Tex("sheet");
			b.mAnimation = new GuiAnimation { mCells = 2, mRows = 2, mFramesPerSecond = 2 };
		});
		GuiButton once = Gui<GuiButton>("Once", 800, 100, 50, 50, b =>
		{
			b.mTexture = Tex("sheet");
			b.mAnimation = new GuiAnimation { mCells = 2, mRows = 2, mFramesPerSecond = 2, mOneShot = true };
		});
		// Each cell is half the texture: the first row at y 0.5, left then right, then the second
		// row at y 0.
		string[] cells = { "0,0.5", "0.5,0.5", "0,0", "0.5,0" };
		// At 2 frames a second, each cell lasts 15 frames. Eight frames in, the first cell shows,
		// and each step of 15 moves on one cell.
		Play.Run(8);
		for (int frame = 0; frame < 4; frame++)
		{
			Assert.Equal(cells[frame], Cell(loop));
			Assert.Equal(cells[frame], Cell(once));
			Play.Run(15);
		}
		// After 8 + 60 frames, the looping button is back on its first cell, while the one-shot
		// stays on its last.
		Assert.Equal("0,0.5", Cell(loop));
		Assert.Equal("0.5,0", Cell(once));
		Assert.True(Play.Drew("sheet"));
	}

	// a yes/no dialog coming in and going out with half-second animations, hidden at first
	static YesNoDialog NewAsk()
	{
		GameObject go = new GameObject("Ask");
		go.active = false;
		YesNoDialog ask = go.AddComponent<YesNoDialog>();
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(new AnimationClip("In", 0.5f), "In");
		animation.AddClip(new AnimationClip("Out", 0.5f), "Out");
		GuiPanel frame = go.AddComponent<GuiPanel>();
		frame.mGuiRect = new Rect(262, 200, 500, 300);
		frame.mDrawOrder = 6;
		frame.mStartAnimation = "In";
		frame.mEndAnimation = "Out";
		ask.mMainElementForAnimation = frame;
		Gui<GuiLabel>("Text", 282, 220, 460, 160, l => l.mDrawOrder = 5, go);
		Gui<GuiButton>("yes", 292, 400, 180, 70, b => b.mDrawOrder = 4, go);
		Gui<GuiButton>("no", 552, 400, 180, 70, b => b.mDrawOrder = 4, go);
		go.active = true;
		Play.Run(1);
		return ask;
	}

	[Fact]
	public void DialogsShowTheirTextAnswerTheirButtonsAndHideAfterTheEndAnimation()
	{
		Begin();
		YesNoDialog ask = NewAsk();
		Assert.False(ask.Active);
		ask.OnButtonClickBegin += _yes => mScreen.Log.Add("begin " + _yes);
		ask.OnButtonClick += _yes => mScreen.Log.Add("answer " + _yes);

		ask.SetData("Quit?");
		ask.SetActive(true);
		Play.Tap(382, 435);	// not yet: it is coming in
		Assert.True(ask.Active && !Play.Drew("Quit?") && mScreen.Log.Count == 0);
		// 15 frames at 1/30 s finish the half-second In clip. After that the text draws and taps
		// count.
		Play.Run(15);
		Assert.True(Play.Drew("Quit?"));
		// 382,435 lies in the yes button, 292..472 by 400..470.
		Play.Tap(382, 435);
		Assert.Equal(new[] { "begin True", "answer True" }, mScreen.Log);
		// Still active right after the answer, and gone 20 frames later, once Out has played.
		Assert.True(ask.Active);
		Play.Run(20);
		Assert.False(ask.Active || Play.Drew("Quit?"));
		ask.SetActive(true);
		Play.Run(20);
		// 642,435 lies in the no button, 552..732, giving answer False.
		Play.Tap(642, 435);
		Assert.Equal("answer False", mScreen.Log.Last());

		GameObject note = new GameObject("Note");
		note.active = false;
		OkDialog ok = note.AddComponent<OkDialog>();
		// The dialog shows itself when woken, with no SetActive call.
		ok.mActiveOnStart = true;
		note.AddComponent<GuiPanel>().mGuiRect = new Rect(700, 100, 300, 200);
		Gui<GuiButton>("ok", 750, 200, 100, 50, b => b.mDrawOrder = 4, note);
		note.active = true;
		ok.OnButtonClick += () => mScreen.Log.Add("ok");
		Play.Run(2);
		Assert.True(ok.Active);
		Play.Tap(800, 225);
		Assert.Equal("ok", mScreen.Log.Last());
		// One tap on ok both calls the handler and hides the dialog, with no frames run in
		// between.
		Assert.False(ok.Active);
	}
}
