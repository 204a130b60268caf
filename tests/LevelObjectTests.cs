/*
 * Tests how the level's switchable objects behave with the ravel, with a button and with a
 * restart. Each test starts a new game through Play and enters the first level. Objects the scene
 * lacks are built under the scene's "level" object with Root, Child and Clips, wired while
 * inactive, then set active. Frames run at Play.Step, contacts are fired with Engine.Trigger, and
 * Restart goes through the pause menu, so the asserts can check what returns to its default.
 */
using UnityEngine;
using Xunit;

// The level objects in the host's level scene, with objects of our own built as a level scene would: wired, then woken
public class LevelObjectTests
{
	/// <summary>
	/// Looked up by name on each use, so after a restart it finds whatever object is called "Ravel"
	/// in the rebuilt scene.
	/// </summary>
	static GameObject Ravel { get { return GameObject.Find("Ravel"); } }

	// under the level (so that its broadcasts reach it), inactive until its fields are wired
	static GameObject Root(string _name, float _x, float _z)
	{
		GameObject go = new GameObject(_name);
		go.active = false;
		go.transform.parent = GameObject.Find("level").transform;
		go.transform.localPosition = new Vector3(_x, 0.5f, _z);
		return go;
	}

	static GameObject Child(GameObject _parent, string _name, float _x)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		go.transform.localPosition = new Vector3(_x, 0, 0);
		return go;
	}

	static Animation Clips(GameObject _go, params string[] _clips)
	{
		Animation animation = _go.AddComponent<Animation>();
		// Off so that nothing plays on wake: any clip found playing later is one that the tested
		// component started.
		animation.playAutomatically = false;
		foreach (string clip in _clips)
			animation.AddClip(new AnimationClip(clip, 0.5f), clip);
		return animation;
	}

	static GameObject NewButton(params Switchable[] _targets)
	{
		GameObject go = Root("Button2", 3, 3);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Button>().mTargetObjects = _targets;
		go.active = true;
		return go;
	}

	// a fan as levels have it: spinning blades and a wind trigger; starts a quarter into its clip (0.5 s), at double speed
	static FanManagment NewFan(bool _on)
	{
		GameObject go = Root("FanRoot", 0, -3);
		Animation animation = Clips(go, "Spin");
		// Looping, so the spin time keeps growing past the 0.5 s clip length, which the later
		// 1.125 s check depends on.
		animation["Spin"].wrapMode = WrapMode.Loop;
		GameObject blades = Child(go, "Blades", 0);
		blades.AddComponent<MeshRenderer>();
		blades.AddComponent<ScrollingUVs>();
		GameObject wind = Child(go, "Wind", 0);
		wind.AddComponent<BoxCollider>().isTrigger = true;
		// The wind's power 10 becomes a push of 10 × fixedDeltaTime along -x in one physics step,
		// as the kick test expects.
		wind.AddComponent<Fan>().mPower = 10.0f;
		FanManagment fan = go.AddComponent<FanManagment>();
		fan.mAnimation = animation;
		fan.mDefaultState = _on;
		fan.mStartDelay = 0.25f;
		// The spin runs at double speed: 15 frames of Play.Step (0.5 s) advance its time by 1.0 s.
		fan.mFanSpeed = 2.0f;
		go.active = true;
		return fan;
	}

	// the pause menu's restart, then back to the game
	static void Restart()
	{
		Play.Click("Menu");
		Play.Click("restart");
		Play.Click("resume");
	}

	[Fact]
	public void RavelOnButtonSwitchesDoorsAndRestartPutsThemBack()
	{
		Play.Start();
		Play.ToLevel();
		GameObject button = GameObject.Find("Button");
		Door door = GameObject.Find("Door").GetComponent<Door>();
		GameObject linked = Root("Door2", -6, 9);
		Animation linkedAnimation = Clips(linked, "On", "Off");
		Door door2 = linked.AddComponent<Door>();
		door2.mDefaultState = true;
		linked.active = true;
		// door2 joins the scene door's linked doors, so switching the scene door also switches
		// door2, in the opposite direction, as the asserts below show.
		door.mDoors.Add(door2);
		Play.Run(1);
		// One frame is enough for door2 to take its default state (on) and start its On clip.
		Assert.True(door2.mCurState && linkedAnimation.IsPlaying("On"));

		// A contact from anything but the ravel, here the floor, leaves the door as it was.
		Engine.Trigger(button, GameObject.Find("Floor"));
		Assert.False(door.mCurState);
		Engine.Trigger(button, Ravel);
		Assert.True(door.mCurState && door.animation.IsPlaying("On"));
		Assert.True(!door2.mCurState && linkedAnimation.IsPlaying("Off"));
		// A second press toggles both back: the scene door closes with only Off playing, and door2
		// reopens.
		Engine.Trigger(button, Ravel);
		Assert.True(!door.mCurState && door.animation.IsPlaying("Off") && !door.animation.IsPlaying("On"));
		Assert.True(door2.mCurState);

		// Opened once more while mButtonResetable keeps its scene value; the restart closes it
		// again and reopens door2.
		Engine.Trigger(button, Ravel);
		Restart();
		Assert.True(!door.mCurState && door.animation.IsPlaying("Off"));
		Assert.True(door2.mCurState && linkedAnimation.IsPlaying("On"));

		// With mButtonResetable off, the door opened before the restart stays open after it.
		door.mButtonResetable = false;
		Engine.Trigger(button, Ravel);
		Restart();
		Assert.True(door.mCurState);
	}

	[Fact]
	public void ButtonSwitchesFliperRotatorMovableAndFanAndRestartResetsThem()
	{
		Play.Start();
		Play.ToLevel();
		// Holds the fliper, rotator, lift and the lift's two waypoints at local x 0.95 and -2, all
		// wired while inactive; the parent's world x is -3.
		GameObject things = Root("Things", -3, 0);
		Fliper fliper = Child(things, "Flip", 0).AddComponent<Fliper>();
		fliper.mHolder = Child(fliper.gameObject, "Lid", 0);
		fliper.mFlipAngle = new Vector3(0, 90, 0);
		Rotator rotator = Child(things, "Spinner", 1).AddComponent<Rotator>();
		rotator.mSpeed = 90.0f;
		Movable movable = Child(things, "Lift", 0).AddComponent<Movable>();
		movable.mSpeed = 3.0f;
		movable.mWayPoints = new[] { Child(things, "A", 0.95f), Child(things, "B", -2) };
		things.active = true;
		// Off by default, so the first press turns it on.
		FanManagment fan = NewFan(false);
		AnimationState spin = fan.mAnimation["Spin"];
		Renderer blades = fan.GetComponentInChildren<ScrollingUVs>().renderer;
		GameObject button = NewButton(fliper, rotator, movable, fan);
		Play.Run(1);
		// An off fan shows neither its blades nor its spin.
		Assert.False(blades.enabled || spin.enabled);

		Engine.Trigger(button, Ravel);
		Assert.True(blades.enabled && spin.enabled);
		// Turning on starts the spin at mStartDelay of the 0.5 s clip: 0.25 × 0.5 = 0.125 s.
		Assert.Equal(0.125f, spin.time, 3);
		// 15 frames make 0.5 s: the rotator at 90°/s turns 45°, the lift moves 0.1 a frame, and
		// the spin advances 0.5 × 2 = 1.0 s.
		Play.Run(15);
		// Still part-way through the flip toward the 90° of mFlipAngle.
		Assert.InRange(fliper.mHolder.transform.eulerAngles.y, 30.0f, 60.0f);
		Assert.Equal(45.0f, rotator.transform.eulerAngles.y, 1);
		Assert.Equal(-3.0f + 0.5f, movable.transform.position.x, 2);	// reached A at 1.0 after 10 frames, then back towards B
		Assert.Equal(0.125f + 1.0f, spin.time, 2);

		Engine.Trigger(button, Ravel);	// the fliper, still flipping, stays on
		Assert.True(fliper.mCurState);
		Assert.False(rotator.mCurState || movable.mCurState || fan.mCurState || blades.enabled || spin.enabled);
		// The fliper finishes at 90°, while the switched-off rotator and lift stay where they
		// stopped.
		Play.Run(20);
		Assert.Equal(90.0f, fliper.mHolder.transform.eulerAngles.y, 1);
		Assert.Equal(45.0f, rotator.transform.eulerAngles.y, 1);
		Assert.Equal(-2.5f, movable.transform.position.x, 2);

		// Restart returns every target to off, with the lid at 0° and the lift back at world x -3.
		Restart();
		Assert.False(fliper.mCurState || rotator.mCurState || movable.mCurState || fan.mCurState);
		Assert.Equal(0.0f, fliper.mHolder.transform.eulerAngles.y, 1);
		Assert.Equal(-3.0f, movable.transform.position.x, 3);
		// Switching the fan on again restarts its spin at the same 0.125 s, not where it stopped.
		Engine.Trigger(button, Ravel);
		Assert.Equal(0.125f, spin.time, 3);

		Restart();	// while the fliper flips
		// 40 frames after a restart made during a flip, the lid is at 0°.
		Play.Run(40);
		Assert.Equal(0.0f, fliper.mHolder.transform.eulerAngles.y, 1);
		// One-way, each press adds 90° instead of flipping back: two presses with 40 frames each
		// end at 180°, and a restart still returns the lid to 0°.
		fliper.mOneWay = true;
		for (int i = 0; i < 2; i++)
		{
			Engine.Trigger(button, Ravel);
			Play.Run(40);
		}
		Assert.Equal(180.0f, fliper.mHolder.transform.eulerAngles.y, 1);
		Restart();
		Assert.Equal(0.0f, fliper.mHolder.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void KittenWithASleepEffectAndNoCustomOnesSleepsOn()
	{
		Play.Start();
		Play.ToLevel();
		// A kitten with just one idle animation entry and a particle emitter as its sleep effect.
		GameObject cat = Root("Kitten2", 3, 9);
		Clips(cat, "idle");
		cat.AddComponent<AnimationManager>().mAnimationDatas.Add(new AnimationManager.AnimationData { mId = "idle", mState = AnimationManager.State.IDLE, mWeight = 1.0f });
		Kitten kitten = cat.AddComponent<Kitten>();
		kitten.mSleepEffect = Child(cat, "Zzz", 0);
		ParticleEmitter zzz = kitten.mSleepEffect.AddComponent<ParticleEmitter>();
		cat.active = true;
		// The five frames run with the game's console output captured, so an exception logged
		// there fails the test.
		Assert.DoesNotContain("Exception", Play.Log(() => Play.Run(5)));
		Assert.True(zzz.emit);
	}

	[Fact]
	public void KickedRavelIsPushedByAFanThatIsOnSlowedByScotchAndStoppedByDestroyer()
	{
		Play.Start();
		Play.ToLevel();
		Rigidbody body = Ravel.rigidbody;
		FanManagment fan = NewFan(true);
		GameObject button = NewButton(fan);
		Play.Run(1);
		// Before the kick, the fan's wind does not move the ravel.
		Engine.Trigger(fan.GetComponentInChildren<Fan>().gameObject, Ravel);
		Assert.Equal(Vector3.zero, body.velocity);	// not kicked yet

		// An upward drag from the screen centre kicks the ravel, which then moves along +z.
		Play.Drag(512, 384, 512, 250);
		Vector3 kick = body.velocity;
		Assert.True(Ravel.GetComponent<Ravel>().IsKicked && kick.z > 1.0f);
		Vector3 push = new Vector3(-10.0f * Time.fixedDeltaTime, 0, 0);
		Play.Run(1);
		Assert.Equal(kick + push, body.velocity);
		// The button turns the fan off, and a further step leaves the velocity unchanged: no more
		// push is added.
		Engine.Trigger(button, Ravel);
		Play.Run(1);
		Assert.Equal(kick + push, body.velocity);

		Vector3 v = body.velocity;
		GameObject tape = Root("Scotch", 0, 2);
		tape.AddComponent<BoxCollider>();
		Scotch scotch = tape.AddComponent<Scotch>();
		scotch.mPower = 0.5f;
		// The limit is a tenth of the current squared speed. One halving leaves 0.25 of it, above
		// the limit; two leave 0.0625, below it, so the second contact stops the ravel.
		scotch.mStopLimit = v.sqrMagnitude * 0.1f;
		tape.active = true;
		GameObject hole = Root("Hole", 0, 4);
		hole.AddComponent<BoxCollider>();
		hole.AddComponent<RavelDestroyer>();
		hole.active = true;
		GameObject crate = Root("Crate", 2, 0);
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>().velocity = v;
		crate.active = true;

		Engine.Trigger(tape, Ravel);
		Assert.Equal(v * 0.5f, body.velocity);
		Engine.Trigger(tape, Ravel);	// a quarter of the speed is under the limit
		Assert.Equal(Vector3.zero, body.velocity);

		// Back on, the fan gives the stopped ravel exactly one push, and the destroyer's contact
		// then stops it.
		Engine.Trigger(button, Ravel);
		Play.Run(1);
		Assert.Equal(push, body.velocity);
		Engine.Trigger(hole, Ravel);
		Assert.Equal(Vector3.zero, body.velocity);

		// The scotch and the destroyer leave alone a body that is not the ravel: the crate keeps
		// v.
		Engine.Trigger(tape, crate);
		Engine.Trigger(hole, crate);
		Assert.Equal(v, crate.rigidbody.velocity);
	}

	[Fact]
	public void GravitronPullsKickedRavelAndItsConstEffectTurnsIt()
	{
		Play.Start();
		Play.ToLevel();
		Rigidbody body = Ravel.rigidbody;
		Play.Drag(512, 384, 512, 250);
		Vector3 kick = body.velocity;

		GameObject well = Root("Gravitron", 2, 0);
		well.AddComponent<SphereCollider>().radius = 3.0f;
		Gravitron gravitron = well.AddComponent<Gravitron>();
		gravitron.mMass = 100.0f;
		gravitron.mForceMultuply = 1.5f;
		well.active = true;
		Play.Run(1);
		Engine.Trigger(well, Ravel);
		Play.Run(1);
		// Expected pull after one step: 0.066725 × mass 100 / 4 × fixedDeltaTime along +x, toward
		// the well 2 units off along x. The assert scales kick plus pull by mForceMultuply 1.5.
		Vector3 pull = new Vector3(0.066725f * 100.0f / 4.0f * Time.fixedDeltaTime, 0, 0);
		Assert.Equal((kick + pull) * 1.5f, body.velocity);
		// Deactivated so the well no longer acts on the ravel in the second part.
		well.active = false;

		Vector3 v = body.velocity;
		GameObject turner = Root("Turner", 2, 0);
		turner.AddComponent<SphereCollider>().radius = 3.0f;
		// A const-effect gravitron with default fields, with the same radius and place as the
		// first.
		turner.AddComponent<Gravitron>().mConstEffect = true;
		turner.active = true;
		Play.Run(1);
		Engine.Trigger(turner, Ravel);
		Play.Run(1);
		// It only turns the ravel: the speed is kept to 3 places, the turn over one step matches
		// the expected angle in degrees, and the velocity bends toward +x.
		Assert.Equal(v.magnitude, body.velocity.magnitude, 3);
		Assert.Equal(3.14f * (1.0f - 4.0f / 9.0f) * Play.Step * Mathf.Rad2Deg, Vector3.Angle(v, body.velocity), 2);
		Assert.True(body.velocity.x > v.x);
	}
}
