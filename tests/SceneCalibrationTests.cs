/*
 * Checks how the calibration scene hands over to the next scene. Build creates the band, the
 * SyneRio service objects, a CalibrationScene holding keys and the next scene name, and the
 * calibration UI. The tests then run frames and inspect the SyneRio static fields, the loaded
 * level name, the logged SyneRio events and the collected errors. The platform passed to
 * SceneKit.Reset decides which auth key is expected.
 */
using CavyPlayBand;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneCalibrationTests
{
	// The first scene: the band, the store objects, the scene's settings and the calibration UI.
	static void Build(string next = "1_Start", bool logo = false)
	{
		SyneRioService.Instance = new SyneRioService();
		// SyneRio's private statics are set by reflection before every build.
		SceneKit.SetStatic(typeof(SyneRio), "_logType", new List<SyneRioLogEventType>());
		SceneKit.SetStatic(typeof(SyneRio), "_isWaitLBS", false);
		SceneKit.Make("PlayBand", typeof(PlayBand));
		SceneKit.Make("SyneRio", typeof(SyneRio), typeof(SyneRioAliPay), typeof(SyneRioUtility), typeof(SyneRioUIManager));
		GameObject go = SceneKit.Make("CalibrationScene");
		// The object stays inactive while its fields are filled and is activated afterwards, so
		// the component's activation callbacks see these settings rather than the defaults.
		go.SetActive(false);
		CalibrationScene settings = go.AddComponent<CalibrationScene>();
		settings.NextGameSceneName = next;
		settings.AppAuthKeyAndroid = "android-key";
		settings.AppAuthKeyIos = "ios-key";
		settings.VendorID = "vendor";
		settings.SecurityKey = "secret";
		settings.LogoScene = logo;
		go.SetActive(true);
		SceneKit.Make("CalibrationUI", typeof(CalibrationUI), typeof(CalibrationConnect));
	}

	[Fact]
	public void ConnectedBandHandsOverToTheStartScene()
	{
		SceneKit.Reset();
		Build();
		EngineHost.Frame();
		// After one frame the keys are copied into SyneRio; when no platform is given to Reset,
		// the Android key is expected.
		Assert.Equal("android-key", SyneRio.AppAuthKey);
		Assert.Equal("vendor", SyneRio.VendorID);
		Assert.Equal("secret", SyneRio.SecurityKey);
		SceneKit.Run(0.1f);
		Assert.Equal(SceneNames.sStartScene, Application.loadedLevelName);
		Assert.Null(GameObject.Find("CalibrationUI"));
		// Exactly these two events, in this order: the end of calibration, then the start of the
		// guide.
		Assert.Equal(new[] { SyneRioLogEventType.ePageEndCalibrate, SyneRioLogEventType.ePageBeginGuide }, SyneRioService.Instance.logEvents);
	}

	[Fact]
	public void KeysFollowThePlatformAndALogoSceneSetsNone()
	{
		SceneKit.Reset(RuntimePlatform.IPhonePlayer);
		Build();
		EngineHost.Frame();
		Assert.Equal("ios-key", SyneRio.AppAuthKey);

		SceneKit.Reset(RuntimePlatform.WindowsEditor);
		Build();
		EngineHost.Frame();
		// In the editor neither platform key applies, so AppAuthKey is expected to be empty.
		Assert.Equal("", SyneRio.AppAuthKey);

		SceneKit.Reset();
		// With LogoScene set, the vendor ID stays empty, yet the scene still hands over to the
		// start scene.
		Build(logo: true);
		SceneKit.Run(0.1f);
		Assert.Equal("", SyneRio.VendorID);
		Assert.Equal(SceneNames.sStartScene, Application.loadedLevelName);
	}

	[Fact]
	public void NoHandOverWithoutANextSceneOrABand()
	{
		SceneKit.Reset();
		// Errors is taken before Build so that it collects the messages logged from the build
		// onward.
		List<string> errors = SceneKit.Errors();
		Build(next: "");
		SceneKit.Run(0.1f);
		Assert.Equal("", Application.loadedLevelName);
		// An empty next scene name blocks the load and logs this error.
		Assert.Contains("Please Run CalibrationScene first, and set nextScene name !", errors);

		SceneKit.Reset();
		// Without a sample file the band stays unconnected, and no level is loaded.
		com.playband.unityplugin.PlayBandPlugin.SampleFile = null;
		Build();
		SceneKit.Run(0.1f);
		Assert.False(PlayBand.Device1.connected);
		Assert.Equal("", Application.loadedLevelName);
	}

	[Fact]
	public void ARepeatedCalibrationLoadsOnce()
	{
		SceneKit.Reset();
		List<string> loaded = new List<string>();
		EngineHost.LevelLoaded += loaded.Add;
		Build();
		EngineHost.Frame();
		CalibrationUI ui = GameObject.Find("CalibrationUI").GetComponent<CalibrationUI>();
		// Calling OnCalibratedEvent by hand, on top of the scene's own calibration, must still
		// give a single load of the start scene.
		ui.OnCalibratedEvent();
		SceneKit.Run(0.1f);
		Assert.Equal(new[] { SceneNames.sStartScene }, loaded);
	}
}
