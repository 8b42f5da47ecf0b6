/*
 * The start: plays the host's part for the first scene, the calibration scene. It creates what
 * that scene holds, points the band's plugin at the sample file named on the command line, runs
 * frames of 1/40 s until the band's samples run out, and prints the band's events and the levels
 * that get loaded.
 */
using System;
using System.IO;
using UnityEngine;
using CavyPlayBand;
using com.playband.unityplugin;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: dotnet run --project example -- <sample file>");
			return 1;
		}
		EngineHost.Reset();
		Application.platform = RuntimePlatform.Android;
		PlayBandPlugin.SampleFile = Path.GetFullPath(args[0]);
		EngineHost.LevelLoaded += name => Console.WriteLine("level loaded: " + name);

		// The calibration scene
		new GameObject("PlayBand").AddComponent<PlayBand>();
		GameObject syneRio = new GameObject("SyneRio");
		syneRio.AddComponent<SyneRio>();
		syneRio.AddComponent<SyneRioAliPay>();
		syneRio.AddComponent<SyneRioUtility>();
		syneRio.AddComponent<SyneRioUIManager>();
		GameObject scene = new GameObject("CalibrationScene");
		scene.SetActive(false);
		scene.AddComponent<CalibrationScene>().NextGameSceneName = "1_Start";
		scene.SetActive(true);
		GameObject calibrationUI = new GameObject("CalibrationUI");
		calibrationUI.AddComponent<CalibrationUI>();
		calibrationUI.AddComponent<CalibrationConnect>();

		PlayBandConnectData connectResult = null;
		PlayBandDevice band = PlayBand.Device1;
		band.OnConnectResultEvent += data => {
			connectResult = data;
			Console.WriteLine("band connect: " + data.status + (data.success ? " " + data.address : " " + data.errorMessage));
		};
		band.On4WayTriggerEventV += (dir, data) => Console.WriteLine(string.Format("{0:0.000}s band swing: {1}", Time.time, dir));
		band.OnShakeTriggerEventV += data => Console.WriteLine(string.Format("{0:0.000}s band shake", Time.time));
		band.OnBatteryStatusEvent += data => Console.WriteLine("band battery: " + data.status);
		band.OnWarningDataEvent += data => Console.WriteLine("band warning: " + data.message);
		band.OnButtonClickedEvent += () => Console.WriteLine("band button");

		// A frame without a new sample, once the band has answered, means the samples have run out.
		int samples = 0;
		PlayBandData last = PlayBandDevice.getPlayBandData1();
		for (int frame = 1; ; frame++)
		{
			EngineHost.Frame(1f / 40);
			PlayBandData now = PlayBandDevice.getPlayBandData1();
			if (now != last)
			{
				samples++;
				last = now;
			}
			else if (connectResult != null || frame >= 40)
			{
				break;
			}
		}
		Console.WriteLine(string.Format("{0} samples in {1:0.000}s", samples, Time.time));
		return 0;
	}
}
