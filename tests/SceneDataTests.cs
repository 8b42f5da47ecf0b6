/*
 * Checks the band recording readers. BandDataLoader.load parses a text resource of header lines
 * and BandData rows into RecordedBandData samples. calmefen.Reader opens files from Resources or
 * from streaming assets and returns them one line at a time. The inputs are a bundled resource, a
 * registered TextAsset and a temporary file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SceneDataTests
{
	[Fact]
	public void ReferenceSwingLoadsFromResources()
	{
		SceneKit.Reset();
		BandDataLoader loader = new BandDataLoader();
		loader.load("BandData");
		Assert.Equal(26, loader.ListPlayBandData.Count);
		// There are 26 samples with frames 0 through 25; the checked values come from the bundled
		// BandData resource.
		BandDataLoader.RecordedBandData first = loader.ListPlayBandData[0], last = loader.ListPlayBandData[25];
		Assert.Equal(0f, first.frame);
		Assert.Equal(54f, first.Ez);
		Assert.Equal(62f, first.Ey);
		Assert.Equal(25f, last.frame);
		Assert.Equal(2.84f, last.Az);
		Assert.Equal(0.3053f, last.Vz);

		// A wrong name is a harmless mistake: no reader, and the error logged.
		var errors = SceneKit.Errors();
		Assert.Null(calmefen.Reader.createWithResources("NoSuchFile"));
		Assert.Equal(new[] { "can't createWithResources FilePath = NoSuchFile" }, errors);
	}

	[Fact]
	public void RecordingWithWindowsLinesAndOtherKeysLoadsItsSamplesOnce()
	{
		SceneKit.Reset();
		// Each row is BandData, the frame number and sixteen comma-separated values ending in
		// \r\n; the test expects the last value, 0.6, to be read as Vz despite the carriage
		// return.
		string row = "BandData {0},1,0,0,0,10,20,30,0.1,0.2,0.3,0.01,0.02,0.03,0.4,0.5,0.6\r\n";
		// The FPS and VelocityScaleVariable header lines are keys other than BandData, and they
		// must not become samples.
		EngineHost.RegisterResource("Recorded", new TextAsset("FPS 30\r\nVelocityScaleVariable 1.5\r\n" + string.Format(row, 1) + string.Format(row, 2)));
		BandDataLoader loader = new BandDataLoader();
		loader.load("Recorded");
		// Loading the same resource twice still leaves two samples, so a repeated load does not
		// append.
		loader.load("Recorded");
		Assert.Equal(2, loader.ListPlayBandData.Count);
		Assert.Equal(2f, loader.ListPlayBandData[1].frame);
		Assert.Equal(0.6f, loader.ListPlayBandData[1].Vz);
	}

	[Fact]
	public void StreamingAssetsAreReadLineByLineOnEitherPlatform()
	{
		SceneKit.Reset();
		string path = Path.GetTempFileName();
		File.WriteAllText(path, "FPS 40\n\nBandData 1\n");
		// The same file is read under both platforms, with the blank line returned as an empty
		// string and null after the last line.
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.Android, RuntimePlatform.WindowsEditor })
		{
			Application.platform = platform;
			calmefen.Reader reader = calmefen.Reader.createWithStreamingAssets(path);
			Assert.Equal("FPS 40", reader.readLine());
			Assert.Equal("", reader.readLine());
			Assert.Equal("BandData 1", reader.readLine());
			Assert.Null(reader.readLine());
		}
		File.Delete(path);
	}
}
