// The rules, branches and error paths the wristband jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using CavyPlayBand;
using com.playband.unityplugin;

public class BandRuleTests
{
	public BandRuleTests()
	{
		EngineHost.Reset();
		PlayBandDevice.DefaultOnIncomingDataEvent = null;
	}

	/// <summary>
	/// Subscribes to all five direction events of one device and records each as a prefix and
	/// direction, in the order they fire, so a test can compare them as one joined string.
	/// </summary>
	static List<string> Swings(PlayBandDevice d)
	{
		var got = new List<string>();
		d.On4WayTriggerEventV += (dir, data) => got.Add("4:" + dir);
		d.On8WayTriggerEventV += (dir, data) => got.Add("8:" + dir);
		d.OnYWayTriggerEventV += (dir, data) => got.Add("Y:" + dir);
		d.OnXWayTriggerEventV += (dir, data) => got.Add("X:" + dir);
		d.OnZWayTriggerEventV += (dir, data) => got.Add("Z:" + dir);
		return got;
	}

	// ---- swings ----

	[Theory]
	[InlineData(-1f, 0f, 0f, "4:Left 8:Left X:Left")]
	[InlineData(0f, -1f, 0f, "4:Down 8:Down Y:Down")]
	[InlineData(1f, 0.8f, 0f, "4:Right 8:RightUp Y:Up X:Right")]
	[InlineData(-1f, -0.8f, 0f, "4:Left 8:LeftDown Y:Down X:Left")]
	[InlineData(0f, 0f, -1f, "4:Up 8:Up Z:Back")]
	public void SwingDirectionsFollowTheMove(float x, float y, float z, string expected)
	{
		// The acceleration is normalized, so every row has the same strength. The diagonal (1,
		// 0.8) gives Right for the 4-way event but RightUp for the 8-way one, plus both Y and X
		// events. A move only along z gives Z Back, while the 4-way and 8-way events report Up.
		PlayBandDevice d = Band.Connected();
		List<string> got = Swings(d);
		Band.Feed(d, new Vector3(x, y, z).normalized, Band.Swing);
		Assert.Equal(expected, string.Join(" ", got));
	}

	[Fact]
	public void AMoveBelowTheArmingBoundIsNoSwing()
	{
		// Accelerations of ±1 are a quarter of the swing's ±4: no event fires and
		// mTriggerWayPowerV stays at its starting 0.075.
		PlayBandDevice d = Band.Connected();
		List<string> got = Swings(d);
		Band.Feed(d, Vector3.up, 1, 1, 0, -1, -1, 0, 0);
		Assert.Empty(got);
		Assert.Equal(0.075f, d.mTriggerWayPowerV);
	}

	[Fact]
	public void RepeatedSwingsKeepTheThresholdWithinItsBound()
	{
		// Twenty swings at twice the usual strength, each followed by rest, leave the learned
		// threshold between 0.06 and 0.09.
		PlayBandDevice d = Band.Connected();
		for (int i = 0; i < 20; i++)
		{
			Band.Feed(d, Vector3.up, 8, 8, 0, -8, -8, -2, 0, 0, 0, 0);
		}
		Assert.InRange(d.mTriggerWayPowerV, 0.06f, 0.09f);
	}

	[Fact]
	public void ASwingStoppedWithinOneSampleFiresAndKeepsTheThreshold()
	{
		// The whole move takes two samples, 8 then -15.2. The swing still fires, with only the
		// 4-way and 8-way events, and the threshold learns the same 0.078 as the slower swing.
		PlayBandDevice d = Band.Connected();
		List<string> got = Swings(d);
		Band.Feed(d, Vector3.up, 8, -15.2f);
		Assert.Equal("4:Up 8:Up", string.Join(" ", got));
		Assert.Equal(0.078f, d.mTriggerWayPowerV, 4);
	}

	[Fact]
	public void TheSwingLockHoldsItsFullLengthWithoutABandAndIsCutShortWithOne()
	{
		// With a 1 s lock and no PlayBand set, the first swing, 0.25 s after connecting, is
		// blocked. After 31 rest samples about 1.025 s have passed, so the next swing fires and
		// the one right behind it is locked out. Device e has a PlayBand instance, and after 41
		// rest samples two back-to-back swings both fire, taking the count from 1 to 3.
		PlayBandDevice d = Band.Connected();
		int swings = 0;
		d.mTriggerWayLockTime = 1f;
		d.On4WayTriggerEventV += (dir, data) => swings++;
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Equal(0, swings);
		Band.Still(d, 31);
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Equal(1, swings);

		PlayBandDevice e = Band.Connected();
		e.setPlayBandInstance(new GameObject("PlayBand").AddComponent<PlayBand>());
		e.mTriggerWayLockTime = 1f;
		e.On4WayTriggerEventV += (dir, data) => swings++;
		Band.Still(e, 41);
		Band.Feed(e, Vector3.up, Band.Swing);
		Band.Feed(e, Vector3.up, Band.Swing);
		Assert.Equal(3, swings);
	}

	[Theory]
	[InlineData(-0.01f, "4:Right")]
	[InlineData(0.01f, "")]
	public void ExactAngleModeNeedsTheBandToTurnWithTheSwing(float turn, string expected)
	{
		// The acceleration is along +x, which is a Right swing. In exact angle mode it counts only
		// when the rotation's y component falls by 0.01 each sample; rising by 0.01 gives nothing.
		PlayBandDevice d = Band.Connected();
		d.mExactAngleMode = true;
		var got = new List<string>();
		d.On4WayTriggerEventV += (dir, data) => got.Add("4:" + dir);
		for (int i = 0; i < Band.Swing.Length; i++)
		{
			Band.Feed(d, new Quaternion(0, turn * i, 0, 1), Vector3.right * Band.Swing[i]);
		}
		Assert.Equal(expected, string.Join(" ", got));
	}

	[Fact]
	public void SwingsOneWayAreNoShake()
	{
		// Two swings the same way are no shake; ABackAndForthMoveIsAShakeAndAHardJoltASmallShake
		// fires one with an up, down, up pattern.
		PlayBandDevice d = Band.Connected();
		int shakes = 0;
		d.OnShakeTriggerEventV += data => shakes++;
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Equal(0, shakes);
	}

	// ---- finger taps ----

	[Theory]
	[InlineData(PlayBandTriggerMode.tNormal, new[] { 0.4f, 0.6f, 0.3f }, 4, 0)]
	[InlineData(PlayBandTriggerMode.tNormal, new[] { 0.4f, 0.6f, 0.3f }, 5, 1)]
	[InlineData(PlayBandTriggerMode.tHard, new[] { 0.4f, 0.6f, 0.3f }, 8, 0)]
	[InlineData(PlayBandTriggerMode.tHard, new[] { 0.2f, 0.4f, 0.3f }, 8, 1)]
	[InlineData(PlayBandTriggerMode.tEasy, new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f }, 4, 0)]
	[InlineData(PlayBandTriggerMode.tAtWill, new[] { 3f, 5f, 4f }, 2, 1)]
	public void FingerTapsFollowTheDifficultyMode(PlayBandTriggerMode mode, float[] wave, int zeros, int taps)
	{
		// Each row gives the mode, the wave, the number of zero samples after it and the taps
		// expected. Normal mode needs five zeros, so four are too few. Hard mode needs eight zeros
		// and a lower wave (0.2, 0.4, 0.3); the higher wave gives none. Easy mode gives no tap for
		// a long nine-sample wave, and at-will mode taps after a strong wave and two zeros.
		PlayBandDevice d = Band.Connected();
		int got = 0;
		d.mTriggerFingerMode = mode;
		d.OnFingerTriggerEvent += data => got++;
		Band.Still(d, 21);
		Band.Feed(d, Vector3.up, wave);
		Band.Feed(d, Vector3.up, new float[zeros]);
		Assert.Equal(taps, got);
	}

	[Fact]
	public void AnUnknownFingerModeIsEasyAndTapsKeepTheirLock()
	{
		// 7 is not a defined mode and reads back as tEasy. Two identical waves 7 samples (0.175 s)
		// apart give only one tap.
		PlayBandDevice d = Band.Connected();
		int taps = 0;
		d.mTriggerFingerMode = (PlayBandTriggerMode)7;
		Assert.Equal(PlayBandTriggerMode.tEasy, d.mTriggerFingerMode);
		d.OnFingerTriggerEvent += data => taps++;
		Band.Still(d, 21);
		Band.Feed(d, Vector3.up, 0.4f, 0.6f, 0.3f, 0, 0, 0, 0, 0.4f, 0.6f, 0.3f, 0, 0, 0, 0);
		Assert.Equal(1, taps);
	}

	// ---- peaks ----

	[Fact]
	public void NoPeakAboveTheZoneOrWithoutRetainTime()
	{
		// Device d has no max peak zone set, and e has no retain time. Neither peaks on the swing
		// that APeakHandsOverItsCollectedSamples peaks on with both set.
		int peaks = 0;
		PlayBandDevice d = Band.Connected();
		d.On4WayPeakEventV += (dir, list) => peaks++;
		d.mTriggerMinPeakZoneV = 0.05f;
		d.mTriggerPeakRetainTime = 0.1f;
		Band.Feed(d, Vector3.up, Band.Swing);
		PlayBandDevice e = Band.Connected();
		e.On4WayPeakEventV += (dir, list) => peaks++;
		e.mTriggerMinPeakZoneV = 0.05f;
		e.mTriggerMaxPeakZoneV = 10f;
		Band.Feed(e, Vector3.up, Band.Swing);
		Assert.Equal(0, peaks);
	}

	// ---- gestures ----

	static List<string> Gestures(PlayBandDevice d)
	{
		// Uses the same settings as ARecordedGestureIsRecognisedAlsoAfterSavingAndLoading, under
		// which one swing followed by 13 rest samples is enough for a match.
		var got = new List<string>();
		d.mTriggerGestureAccurateRate = 1f;
		d.mTriggerGestureInputLockTime = 0.05f;
		d.mTriggerGestureCompareLockTime = 0.3f;
		d.mTriggerGesturePower = 0.02f;
		d.OnGestureTriggerEvent += g => got.Add(g.strName);
		return got;
	}

	[Fact]
	public void OnlyAStoredGestureMatchingTheMoveIsRecognised()
	{
		// Two entries share the name "g", one up and one left. The up swing is reported once, as
		// "g", and neither "left" nor the zero-vector "none" matches. After "g" is removed a
		// second up swing matches nothing, and removing a name never added changes nothing.
		PlayBandDevice d = Band.Connected();
		List<string> got = Gestures(d);
		d.addGestureInputData("g", new List<Vector3> { Vector3.up });
		d.addGestureInputData("g", new List<Vector3> { Vector3.left });
		d.addGestureInputData("left", new List<Vector3> { Vector3.left });
		d.addGestureInputData("none", new List<Vector3> { Vector3.zero });
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Still(d, 13);
		Assert.Equal(new[] { "g" }, got);
		d.removeGestureInputData("g");
		d.removeGestureInputData("unknown");
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Still(d, 13);
		Assert.Equal(new[] { "g" }, got);
	}

	[Fact]
	public void GestureFilesRefuseBracketsAndMissingFiles()
	{
		// A name in square brackets makes saving fail without creating the file, so loading fails
		// too. The gesture added in memory is still recognised.
		string file = Path.Combine(Path.GetTempPath(), "gestures-" + Guid.NewGuid() + ".txt");
		PlayBandDevice d = Band.Connected();
		List<string> got = Gestures(d);
		d.addGestureInputData("[up]", new List<Vector3> { Vector3.up });
		Assert.False(d.saveGestureDataFile(file));
		Assert.False(File.Exists(file));
		Assert.False(d.loadGestureDataFile(file));
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Still(d, 13);
		Assert.Equal(new[] { "[up]" }, got);
	}

	[Fact]
	public void AStrictGestureNeedsItsDirectionsInOrder()
	{
		// The flag is false when "left-up" is added and true when "any-up-left" is added. With up
		// then left fed in, only the second matches, because the first needs left before up.
		PlayBandDevice d = Band.Connected();
		List<string> got = Gestures(d);
		d.setIgnorNageiveDirectionGesture(false);
		d.addGestureInputData("left-up", new List<Vector3> { Vector3.left, Vector3.up });
		d.setIgnorNageiveDirectionGesture(true);
		d.addGestureInputData("any-up-left", new List<Vector3> { Vector3.up, Vector3.left });
		Band.Feed(d, Vector3.up, Band.Swing);
		Band.Feed(d, Vector3.left, Band.Swing);
		Band.Still(d, 13);
		Assert.Equal(new[] { "any-up-left" }, got);
	}

	// ---- rotation, angles, device state ----

	[Fact]
	public void ASlowTurnIsNoRotation()
	{
		// The z component grows by 0.01 a sample over 20 samples (0.5 s). Spread out like this it
		// raises no rotate event, while the one-sample 27° jumps in
		// TurningTheWristAcrossItsRestHeadingRaisesOneRotateEventATurn do.
		PlayBandDevice d = Band.Connected();
		int turns = 0;
		d.mTriggerRotateAngle = 20f;
		d.OnRotateTriggerEvent += way => turns++;
		for (int i = 1; i <= 20; i++)
		{
			Band.Feed(d, new Quaternion(0, 0, 0.01f * i, 1), Vector3.zero);
		}
		Assert.Equal(0, turns);
	}

	[Fact]
	public void TheMedianNeedsFourSamples()
	{
		// The median recording is started twice and fed two samples, and the median comes out as
		// 0.
		PlayBandDevice d = Band.Connected();
		d.beginRecordMedia();
		d.beginRecordMedia();
		Band.Feed(d, new Quaternion(-0.1f, 0, 0, 1), Vector3.zero);
		Band.Feed(d, new Quaternion(-0.1f, 0, 0, 1), Vector3.zero);
		Assert.Equal(0f, d.endRecordMedian());
	}

	[Fact]
	public void AFailedOrEndedConnectionIgnoresSamples()
	{
		// A connect result with status 2 leaves the device unconnected and its samples unreported.
		// Only the two samples sent between a successful connect and Disconnect are counted, and
		// Disconnect clears the address.
		PlayBandDevice d = new PlayBandDevice();
		int samples = 0;
		d.OnIncomingDataEvent += data => samples++;
		d.CallOnConnectResultEvent(new PlayBandConnectData("2,timeout"));
		Band.Still(d, 2);
		Assert.False(d.connected);
		d.CallOnConnectResultEvent(new PlayBandConnectData("0,AA:BB"));
		Band.Still(d, 2);
		d.Disconnect();
		Band.Still(d, 2);
		Assert.Equal(2, samples);
		Assert.Equal("", d.address);
	}

	[Fact]
	public void CommandsWithoutABandReturnZero()
	{
		// Band.Connected gives a connected device with no PlayBand instance: every command returns
		// 0, and FixedNorth only has to return without throwing.
		PlayBandDevice d = Band.Connected();
		Assert.Equal(0, d.Connect());
		Assert.Equal(0, d.InquireBatteryStatus());
		Assert.Equal(0, d.LEDOn(PlayBandLEDColor.Red, 10));
		Assert.Equal(0, d.LEDOff(PlayBandLEDColor.Red));
		Assert.Equal(0, d.LEDFlash(PlayBandLEDColor.Red, 10, 10, 10));
		Assert.Equal(0, d.VibrateOnce(10, 10));
		Assert.Equal(0, d.VibrateTwice(10, 10, 10));
		d.FixedNorth();
	}

	[Fact]
	public void TheDefaultDataHandlerGoesToTheNextFirstDeviceOnly()
	{
		// The first device made after the default handler is set takes it, and the static is then
		// null, so the second device's sample is not counted.
		int samples = 0;
		PlayBandDevice.DefaultOnIncomingDataEvent = data => samples++;
		PlayBandDevice first = Band.Connected();
		PlayBandDevice second = Band.Connected();
		Band.Still(first, 1);
		Band.Still(second, 1);
		Assert.Equal(1, samples);
		Assert.Null(PlayBandDevice.DefaultOnIncomingDataEvent);
	}

	// ---- PlayBand and the Java bridge ----

	[Fact]
	public void WithoutABandTheFailureIsReportedAndNoSamplesFlow()
	{
		// With no sample file there is no band. The connect result says NoBracelet and carries an
		// error text, the device stays disabled, and no sample arrives in three frames.
		PlayBandPlugin.SampleFile = null;
		new GameObject("PlayBand").AddComponent<PlayBand>();
		var results = new List<PlayBandConnectData>();
		int samples = 0;
		PlayBand.Device1.OnConnectResultEvent += results.Add;
		PlayBand.Device1.OnIncomingDataEvent += data => samples++;
		EngineHost.Frames(3);
		Assert.Equal(PlayBandConnectStatus.NoBracelet, results[0].status);
		Assert.False(string.IsNullOrEmpty(results[0].errorMessage));
		Assert.False(PlayBand.Device1.mEnabled);
		Assert.Equal(0, samples);
	}

	[Fact]
	public void TheBandOutlivesPaymentCallsAndLevelLoads()
	{
		// Five samples are queued, and the connect frame brings the first. After 2 frames there is
		// one sample, after one more there are two, and after the level load and two more frames
		// there are four, so neither the payment call nor the load stops the stream.
		Application.platform = RuntimePlatform.Android;
		string still = "1,0,0,0,0,0,0";
		Band.Start(still, still, still, still, still);
		SyneRioAliPay pay = new GameObject("SyneRio").AddComponent<SyneRioAliPay>();
		int samples = 0;
		PlayBand.Device1.OnIncomingDataEvent += data => samples++;
		EngineHost.Frames(2);
		pay.GetAndroidDeviceModel();
		EngineHost.Frame();
		Application.LoadLevel("1_Start");
		EngineHost.Frames(2);
		Assert.Equal("1_Start", Application.loadedLevelName);
		Assert.Equal(4, samples);
	}

	[Fact]
	public void PayingOffAndroidReachesNoJava()
	{
		// The platform is not set to Android here, so PayOrder logs a single error line and
		// nothing else.
		var logs = new List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(type + " " + text);
		SyneRioAliPay pay = new GameObject("SyneRio").AddComponent<SyneRioAliPay>();
		pay.PayOrder("order", "sign");
		Assert.Equal(new[] { "Error SyneRioAlipay PayOrder error: unsuppor platform !" }, logs);
	}
}
