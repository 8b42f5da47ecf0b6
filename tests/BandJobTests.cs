// The wristband SDK's jobs and the Alipay bridge, one test each.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using CavyPlayBand;
using com.playband.unityplugin;

// Feeds a device the way PlayBand does: one sample a 1/40 s frame, angles from the quaternion.
static class Band
{
	/// <summary>
	/// One sample a frame at 0.025 s makes 40 samples a second, so sample counts in the tests read
	/// as time: 41 samples span 1.025 s and 13 span 0.325 s.
	/// </summary>
	public const float Dt = 0.025f;
	// A fast move: speed up, coast, stop (acceleration along one axis, one value a sample).
	public static readonly float[] Swing = { 4, 4, 0, -4, -4, -1, 0, 0, 0, 0 };

	/// <summary>
	/// Status code 0 before the comma makes a successful connect result carrying the plugin's
	/// address, as StatusStrings shows for "0,AA:BB". No PlayBand instance is attached to this
	/// device.
	/// </summary>
	public static PlayBandDevice Connected()
	{
		PlayBandDevice d = new PlayBandDevice();
		d.CallOnConnectResultEvent(new PlayBandConnectData("0," + PlayBandPlugin.Address));
		return d;
	}

	/// <summary>
	/// The angles start from the static conversion of q, but the device can still change them (the
	/// north offset does), so the returned sample shows what the device made of it. The device gets
	/// the sample with the 0.025 s step, and the engine then runs one frame of that same length, so
	/// timed locks and delayed calls keep pace with the samples.
	/// </summary>
	public static PlayBandData Feed(PlayBandDevice d, Quaternion q, Vector3 acc)
	{
		PlayBandData data = new PlayBandData();
		data.Rotation = q;
		data.EulerAngles = PlayBandDevice.QuaternionToEulerAngle(q);
		data.Acceleration = acc;
		d.Update(Dt, true, data);
		EngineHost.Frame(Dt);
		return data;
	}

	/// <summary>
	/// Each value becomes one sample at rest rotation, with acceleration along axis, so Feed(d,
	/// Vector3.up, Band.Swing) is ten samples, a quarter of a second.
	/// </summary>
	public static void Feed(PlayBandDevice d, Vector3 axis, params float[] accs)
	{
		foreach (float a in accs)
		{
			Feed(d, Quaternion.identity, axis * a);
		}
	}

	public static void Still(PlayBandDevice d, int samples)
	{
		for (int i = 0; i < samples; i++)
		{
			Feed(d, Quaternion.identity, Vector3.zero);
		}
	}

	/// <summary>
	/// The tolerance is 0.01 on the distance between the two vectors, which is tight enough for
	/// angles checked to whole degrees.
	/// </summary>
	public static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " got " + actual);
	}

	// A sample file for the band plugin, and PlayBand started on it (connected after two frames).
	public static PlayBand Start(params string[] samples)
	{
		// A fresh temp file for each call keeps one test's samples out of another's.
		string file = Path.Combine(Path.GetTempPath(), "band-" + Guid.NewGuid() + ".txt");
		File.WriteAllLines(file, samples);
		PlayBandPlugin.SampleFile = file;
		PlayBand band = new GameObject("PlayBand").AddComponent<PlayBand>();
		return band;
	}
}

public class BandJobTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test. A default data
	/// handler left over from one test would be taken by the next test's first device (see
	/// TheDefaultDataHandlerGoesToTheNextFirstDeviceOnly).
	/// </summary>
	public BandJobTests()
	{
		EngineHost.Reset();
		PlayBandDevice.DefaultOnIncomingDataEvent = null;
	}

	/// <summary>
	/// The file holds two samples. The first frame reports nothing; the second brings the connect
	/// result and the first sample. Three more frames add only the second sample, because the file
	/// has no third.
	/// </summary>
	[Fact]
	public void PlayBandConnectsAndStreamsTheBandsMotion()
	{
		Band.Start("0.9,0.1,0.25,0,0,4,0", "1,0,0,0,0,0,0");
		var results = new List<PlayBandConnectData>();
		var seen = new List<PlayBandData>();
		PlayBand.Device1.OnConnectResultEvent += results.Add;
		PlayBand.Device1.OnIncomingDataEvent += seen.Add;

		EngineHost.Frame();
		Assert.Empty(results);
		EngineHost.Frame();
		Assert.True(results[0].success);
		Assert.Equal(PlayBandPlugin.Address, PlayBand.Device1.address);
		Assert.Single(seen);
		Band.Near(new Vector3(-18, -45, 0), seen[0].EulerAngles);
		Band.Near(new Vector3(0, 0.045f, 0), seen[0].Velocity);
		EngineHost.Frames(3);
		Assert.Equal(2, seen.Count);
	}

	/// <summary>
	/// Five rest samples come before the up swing. The swing raises the 4-way, 8-way and Y events
	/// and an XY angle of 0, but no X event. It also moves mTriggerWayPowerV from its 0.075 start
	/// (see AMoveBelowTheArmingBoundIsNoSwing) to 0.078.
	/// </summary>
	[Fact]
	public void AnUpSwingRaisesTheSwingEventsAndTeachesTheThreshold()
	{
		PlayBandDevice d = Band.Connected();
		var got = new List<string>();
		d.On4WayTriggerEventV += (dir, data) => got.Add("4:" + dir);
		d.On8WayTriggerEventV += (dir, data) => got.Add("8:" + dir);
		d.OnYWayTriggerEventV += (dir, data) => got.Add("Y:" + dir);
		d.OnXWayTriggerEventV += (dir, data) => got.Add("X:" + dir);
		d.OnXYAngleTriggerEventV += (angle, v, data) => got.Add("A:" + Mathf.RoundToInt(angle));
		Band.Still(d, 5);
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Equal(new[] { "4:Up", "8:Up", "Y:Up", "A:0" }, got);
		Assert.Equal(0.078f, d.mTriggerWayPowerV, 4);
	}

	/// <summary>
	/// The 41 rest samples span 1.025 s, just past the 1 s shake lock set here. The up, down, up
	/// move at ±4 then counts as one shake, and, with the small-shake power lowered to 3, as one
	/// small shake.
	/// </summary>
	[Fact]
	public void ABackAndForthMoveIsAShakeAndAHardJoltASmallShake()
	{
		PlayBandDevice d = Band.Connected();
		int shakes = 0, small = 0;
		d.mTriggerShakeLockTime = 1f;
		d.mTriggerSmallShakePower = 3f;
		d.mTriggerSmallShakeLockTime = 0.5f;
		d.OnShakeTriggerEventV += data => shakes++;
		d.OnSmallShakeTriggerEventV += data => small++;
		Band.Still(d, 41);
		Band.Feed(d, Vector3.up, 4, 4, -4, -4, -4, -4, 4, 4, 0, 0);
		Assert.Equal(1, shakes);
		Assert.Equal(1, small);
	}

	/// <summary>
	/// The 21 rest samples (0.525 s) come first. In easy mode the wave 0.4, 0.6, 0.3 followed by
	/// three zero samples raises no tap yet; the fourth zero after the wave does.
	/// </summary>
	[Fact]
	public void AShortLowWaveIsAFingerTap()
	{
		PlayBandDevice d = Band.Connected();
		int taps = 0;
		d.mTriggerFingerMode = PlayBandTriggerMode.tEasy;
		d.OnFingerTriggerEvent += data => taps++;
		Band.Still(d, 21);
		Band.Feed(d, Vector3.up, 0.4f, 0.6f, 0.3f, 0, 0, 0);
		Assert.Equal(0, taps);
		Band.Feed(d, Vector3.up, 0);
		Assert.Equal(1, taps);
	}

	/// <summary>
	/// Min and max peak zone, retain time and peak lock are all set here;
	/// NoPeakAboveTheZoneOrWithoutRetainTime shows that leaving out the max zone or the retain time
	/// gives no peak. The 4-way peak hands over two samples, shown by their y velocity, before the
	/// Y peak event fires.
	/// </summary>
	[Fact]
	public void APeakHandsOverItsCollectedSamples()
	{
		PlayBandDevice d = Band.Connected();
		d.mTriggerMinPeakZoneV = 0.05f;
		d.mTriggerMaxPeakZoneV = 10f;
		d.mTriggerPeakRetainTime = 0.1f;
		d.mTriggerPeakZoneLockTime = 0.01f;
		var got = new List<string>();
		d.On4WayPeakEventV += (dir, list) => got.Add(dir + ":" + string.Join(" ", list.ConvertAll(p => p.Velocity.y.ToString("0.000"))));
		d.OnYWayPeakEventV += (dir, list) => got.Add("Y:" + dir);
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Equal(new[] { "Up:0.131 0.162", "Y:Up" }, got);
	}

	/// <summary>
	/// Saving, removing and loading bring the gesture back from the file. The swing alone raises
	/// nothing. The match comes during the rest samples after it: 13 of them are 0.325 s, just past
	/// the 0.3 s compare lock, and the accuracy rate is 1.
	/// </summary>
	[Fact]
	public void ARecordedGestureIsRecognisedAlsoAfterSavingAndLoading()
	{
		string file = Path.Combine(Path.GetTempPath(), "gestures-" + Guid.NewGuid() + ".txt");
		var got = new List<string>();
		PlayBandDevice d = Band.Connected();
		d.addGestureInputData("up", new List<Vector3> { Vector3.up });
		Assert.True(d.saveGestureDataFile(file));
		d.removeGestureInputData("up");
		Assert.True(d.loadGestureDataFile(file));
		d.mTriggerGestureAccurateRate = 1f;
		d.mTriggerGestureInputLockTime = 0.05f;
		d.mTriggerGestureCompareLockTime = 0.3f;
		d.mTriggerGesturePower = 0.02f;
		d.OnGestureTriggerEvent += g => got.Add(g.strName + ":" + g.accuracyRate);
		Band.Feed(d, Vector3.up, Band.Swing);
		Assert.Empty(got);
		Band.Still(d, 13);
		Assert.Equal(new[] { "up:1" }, got);
	}

	[Fact]
	public void TurningTheWristAcrossItsRestHeadingRaisesOneRotateEventATurn()
	{
		// Samples of 16 frames: a wobble of 1.8° either side of rest, 27° one way, rest, 27° the
		// other way, rest, and the wobble again.
		var samples = new List<string>();
		foreach (string turn in new[] { "w", "0.9724,0,0,0.2334", "w", "0.9724,0,0,-0.2334", "w", "w" })
			for (int i = 0; i < 16; i++)
				samples.Add((turn == "w" ? (i % 2 == 0 ? "0.99988,0,0,0.0157" : "0.99988,0,0,-0.0157") : turn) + ",0,0,0");
		// The ±1.8° wobble stays under the 20° rotate angle. Each crossing between rest and a 27°
		// turn gives one event: out one way Left, back Right, out the other way Right, back Left.
		// The frame count adds room for the two frames the connect takes.
		Band.Start(samples.ToArray());
		var ways = new List<PlayBandAngleWay>();
		PlayBand.Device1.mTriggerRotateAngle = 20f;
		PlayBand.Device1.mTriggerRotateLockTime = 0.3f;
		PlayBand.Device1.OnRotateTriggerEvent += ways.Add;
		EngineHost.Frames(samples.Count + 2);
		Assert.Equal(new[] { PlayBandAngleWay.ZWay_Left, PlayBandAngleWay.ZWay_Right, PlayBandAngleWay.ZWay_Right, PlayBandAngleWay.ZWay_Left }, ways);
	}

	/// <summary>
	/// This is the same quaternion as the first sample in PlayBandConnectsAndStreamsTheBandsMotion,
	/// which read (-18, -45, 0); a north angle of 10 adds 10 to x, giving -8. With original angles
	/// on, the same sample comes out as (45, -8, 0).
	/// </summary>
	[Fact]
	public void NorthOffsetOriginalAnglesAndTheMedian()
	{
		PlayBandDevice d = Band.Connected();
		Quaternion q = new Quaternion(0.1f, 0.25f, 0, 0.9f);
		d.mFixedNorthAngleX = 10f;
		Band.Near(new Vector3(-8, -45, 0), Band.Feed(d, q, Vector3.zero).EulerAngles);
		d.useOriginalAngle(true);
		Band.Near(new Vector3(45, -8, 0), Band.Feed(d, q, Vector3.zero).EulerAngles);

		d.useOriginalAngle(false);
		d.mFixedNorthAngleX = 0f;
		d.beginRecordMedia();
		foreach (float x in new[] { 1f, 50f, 3f, 10f, 2f })
		{
			Band.Feed(d, new Quaternion(-x / 180f, 0, 0, 1), Vector3.zero);
		}
		Assert.Equal(2f - 3f, d.endRecordMedian(), 3);
	}

	[Fact]
	public void BandCommandsAndMessagesGoThroughTheJavaPlugin()
	{
		// Three samples give the connect its two frames. Every command returns 1 while the band is
		// connected through the plugin. Messages sent by the object name "PlayBand" are handled at
		// once, while the battery reply and the second connect result come only with the next
		// frame, hence their place after "button". After OnApplicationQuit the device is
		// disconnected, its address is empty and commands return 0.
		PlayBand band = Band.Start("1,0,0,0,0,0,0", "1,0,0,0,0,0,0", "1,0,0,0,0,0,0");
		PlayBandDevice d = PlayBand.Device1;
		var got = new List<string>();
		d.OnBatteryStatusEvent += b => got.Add("battery " + b.status);
		d.OnWarningDataEvent += w => got.Add("warning " + w.message);
		d.OnButtonClickedEvent += () => got.Add("button");
		d.OnConnectResultEvent += c => got.Add("connect " + c.status);
		EngineHost.Frames(2);

		Assert.Equal(1, d.InquireBatteryStatus());
		Assert.Equal(1, d.LEDOn(PlayBandLEDColor.Blue, 80));
		Assert.Equal(1, d.LEDFlash(PlayBandLEDColor.Green, 80, 100, 100));
		Assert.Equal(1, d.LEDOff(PlayBandLEDColor.Blue));
		Assert.Equal(1, d.VibrateOnce(50, 100));
		Assert.Equal(1, d.VibrateTwice(50, 100, 100));
		Assert.Equal(1, band.SetPowerMode(PlayBandPowerMode.SavePower, PlayBandSensorRate.Low_20HZ));
		Assert.Equal(1, band.SetMagenticMode(PlayBandMagenticMode.Gyro, 0));
		Assert.False(string.IsNullOrEmpty(band.GetCountry()));
		d.FixedNorth();
		AndroidJavaPlugin.UnitySendMessage("PlayBand", "OnWarningData", "band is far away");
		AndroidJavaPlugin.UnitySendMessage("PlayBand", "OnButtonClicked", "");
		Assert.Equal(1, band.Reconnect());
		EngineHost.Frame();
		Assert.Equal(new[] { "connect Success", "warning band is far away", "button", "battery Good", "connect Success" }, got);

		band.SendMessage("OnApplicationQuit");
		Assert.False(d.connected);
		Assert.Equal("", d.address);
		Assert.Equal(0, d.VibrateOnce(50, 100));
	}

	[Fact]
	public void TheBandsOrientationAsScreenFractions()
	{
		// The test sets the platform to Android. For a 30° turn about y, 0.866 is cos 30°. After
		// SetRange(0, 1), the values 0.75 and 0.933 equal (1 + 0.5) / 2 and (1 + 0.866) / 2, with
		// 0.5 being sin 30°. With drawing switched on, eight children are made.
		Application.platform = RuntimePlatform.Android;
		PlayBandDevice d = Band.Connected();
		PlayBandRotationPercent percent = new GameObject("Percent").AddComponent<PlayBandRotationPercent>();
		percent.SmoothRate = 1000f;
		percent._isOpenDraw = true;
		Band.Feed(d, Quaternion.Euler(0, 30, 0), Vector3.zero);
		Assert.Equal(0.25f, percent.PercentX, 3);
		Assert.Equal(0f, percent.PercentY, 3);
		Assert.Equal(0.866f, percent.PercentZ, 3);
		percent.SetRange(0f, 1f);
		Assert.Equal(0.75f, percent.PercentX, 3);
		Assert.Equal(0.933f, percent.PercentZ, 3);
		Assert.Equal(8, percent.transform.childCount);
	}

	[Fact]
	public void AngleConversions()
	{
		// Passing true makes the angle come out as 270 rather than negative. With a range of 90, a
		// quaternion with negative w gives -90. The screen and Unity conversions each map (10, 20,
		// 30) to (-20, 10, -30).
		Band.Near(new Vector3(90, 0, 0), PlayBandDevice.QuaternionToEulerAngle(new Quaternion(0, 0.5f, 0, 0.7f)));
		Band.Near(new Vector3(270, 0, 0), PlayBandDevice.QuaternionToEulerAngle(new Quaternion(0, -0.5f, 0, 0.7f), true));
		Band.Near(new Vector3(-90, 0, 0), PlayBandDevice.QuaternionToEulerAngleRange(new Quaternion(0, 0.5f, 0, -0.7f), 90f));
		Band.Near(new Vector3(90, -36, 0), PlayBandDevice.QuaternionToEulerAngleRange(new Quaternion(0.2f, 0.8f, 0, 0.6f), 90f));
		Band.Near(new Vector3(-20, 10, -30), PlayBandDevice.ScreenToUnityEulerAngle(new Vector3(10, 20, 30)));
		Band.Near(new Vector3(-20, 10, -30), PlayBandDevice.UnityToScreenEulerAngle(new Vector3(10, 20, 30)));
	}

	class Host : MonoBehaviour { }

	[Fact]
	public void DelayedCallbacksWithTheirArguments()
	{
		// score goes in by value when Invoke is called, so setting it to 6 afterwards still shows
		// 5. With 0.025 s frames, nothing has run after three frames (0.075 s). All five callbacks
		// have run after five frames (0.125 s), past the 0.1 s delay, in the order they were
		// queued.
		Host host = new GameObject("host").AddComponent<Host>();
		var got = new List<string>();
		int score = 5;
		PlayBandInvoke.Invoke(host, () => got.Add("0"), 0.1f);
		PlayBandInvoke.Invoke(host, a => got.Add("1:" + a), 0.1f, score);
		PlayBandInvoke.Invoke(host, (a, b) => got.Add("2:" + a + b), 0.1f, score, "b");
		PlayBandInvoke.Invoke(host, (a, b, c) => got.Add("3:" + a + b + c), 0.1f, score, "b", 'c');
		PlayBandInvoke.Invoke(host, (a, b, c, e) => got.Add("4:" + a + b + c + e), 0.1f, score, "b", 'c', 1.5f);
		score = 6;
		EngineHost.Frames(3);
		Assert.Empty(got);
		EngineHost.Frames(2);
		Assert.Equal(new[] { "0", "1:5", "2:5b", "3:5bc", "4:5bc1.5" }, got);
	}

	[Fact]
	public void StatusStrings()
	{
		// The number before the first comma is the status, and the rest is the address on success
		// or the error text otherwise. Status 4 is DontOpenBT, and an unknown 12 falls back to
		// Failed. The three-argument form takes the address separately.
		PlayBandConnectData ok = new PlayBandConnectData("0,AA:BB");
		Assert.True(ok.success);
		Assert.Equal("AA:BB", ok.address);
		PlayBandConnectData off = new PlayBandConnectData("4,bluetooth off");
		Assert.Equal(PlayBandConnectStatus.DontOpenBT, off.status);
		Assert.False(off.success);
		Assert.Equal("bluetooth off", off.errorMessage);
		Assert.Equal(PlayBandConnectStatus.Failed, new PlayBandConnectData("12,x").status);
		PlayBandConnectData second = new PlayBandConnectData("2,timeout", "CC:DD", 1);
		Assert.Equal("CC:DD", second.address);
		Assert.Equal("timeout", second.errorMessage);

		// For sensor flags "1" reads as true and "0" as false, but the text "true" also reads as
		// false.
		PlayBandMobileSensor sensor = new PlayBandMobileSensor("1,0,1");
		Assert.Equal(new[] { true, false, true }, new[] { sensor.Magnetometer, sensor.Accelerometer, sensor.Gyro });
		sensor.Update("0,1,true");
		Assert.Equal(new[] { false, true, false }, new[] { sensor.Magnetometer, sensor.Accelerometer, sensor.Gyro });
	}

	[Fact]
	public void AlipayOrdersAndTheDeviceModelGoThroughTheJavaBridge()
	{
		// On Android the payment call logs both strings and writes no Error or Exception log. The
		// device model reported here is the machine name.
		Application.platform = RuntimePlatform.Android;
		var logs = new List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(type + " " + text);
		new GameObject("PlayBand").AddComponent<PlayBand>();
		SyneRioAliPay pay = new GameObject("SyneRio").AddComponent<SyneRioAliPay>();
		pay.PayOrder("order", "sign");
		Assert.Contains("Log bandlog call PayOrderAndroid orderInfo=order signInfo=sign", logs);
		Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
		Assert.Equal(Environment.MachineName, pay.GetAndroidDeviceModel());
	}
}
