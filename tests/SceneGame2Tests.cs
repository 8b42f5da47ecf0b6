/*
 * Plays game 2. Build places the player group at a fixed distance from a single hole, wires
 * GameScene2's fields directly and runs 1.1 s. Aim points the band so that the arrow locks on the
 * hole. Roll steps the physics, holding the ball on the green until it reaches the hole or time
 * runs out. Band input comes from the plugin's sample file or from direct calls to the band's
 * event handlers. The tests count pushes on the use-count label and read the end result from
 * PlayerPrefs.
 */
using CavyPlayBand;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SceneGame2Tests
{
	// Game 2: the player group (players, tee, ball, arrow, its camera) is placed that far from the hole.
	static GameScene2 Build(float distance)
	{
		SceneKit.Stage();
		PlayerPrefs.SetString(GameKeys.kCurrentSelectPlayer, GamePlayerName.sGirl);
		// Mono clips at 44100 Hz, lasting 2 s (88200 samples) and 1.5 s (66150 samples), are
		// registered so a load from Resources finds them.
		EngineHost.RegisterResource("Sounds/glf_018", AudioClip.Create("glf_018", 88200, 1, 44100, false));
		EngineHost.RegisterResource("Sounds/glf_008", AudioClip.Create("glf_008", 66150, 1, 44100, false));
		string game = "Root/PanelGame/", player = game + "Player/";
		foreach (string n in new[] { "Girl", "Man", "Woman" })
		{
			GameObject p = SceneKit.Make(player + n, typeof(Animator), typeof(AnimatorRecord), typeof(Rigidbody), typeof(CapsuleCollider));
			// The players are kinematic, so the physics frames stepped in Roll leave them where
			// they stand.
			p.GetComponent<Rigidbody>().isKinematic = true;
			p.transform.localPosition = new Vector3(0, 0.01f, 0);
		}
		SceneKit.Make(player + "tee").transform.localPosition = new Vector3(0, 0, 1);
		GameObject ball = SceneKit.Make(player + "ball", typeof(Rigidbody), typeof(SphereCollider));
		// The ball sits at the tee, 1 ahead and 0.05 up, the same height Roll holds it at; drag 2
		// slows it so that a weak push stops short.
		ball.transform.localPosition = new Vector3(0, 0.05f, 1);
		ball.GetComponent<Rigidbody>().drag = 2;
		SceneKit.Make(player + "Arrow/Mesh", typeof(MeshRenderer));
		GameObject hole = SceneKit.Make(game + "EndPoint1", typeof(SphereCollider), typeof(EndPointTrigger));
		SceneKit.Make(game + "EndPoint1/ArrowPosition");
		EndPointTrigger trigger = hole.GetComponent<EndPointTrigger>();
		GameObject[] fx = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			fx[i] = SceneKit.Make("Prefabs/FallDown" + i, typeof(ParticleSystem));
			// The hole's particle effects do not loop, so they end on their own.
			fx[i].GetComponent<ParticleSystem>().loop = false;
		}
		trigger.FallDownParticle_1 = fx[0];
		trigger.FallDownParticle_2 = fx[1];
		trigger.FallDownParticle_3 = fx[2];
		SceneKit.Make("Prefabs").SetActive(false);
		Mode2Grid grid = SceneKit.Add<Mode2Grid>(player + "Grid");
		grid.ListPoints = SceneKit.Make(player + "Grid/Points");
		grid.LineLightPrefab = SceneKit.Make("Prefabs/LineLight");
		PlayBandRotationPercent rotation = SceneKit.Add<PlayBandRotationPercent>("Root/PlayBandRotationPercent");

		GameScene2 scene = SceneKit.Make("Root/UI Root/PanelMain", typeof(Animator)).AddComponent<GameScene2>();
		scene.Root = SceneKit.Make("Root");
		// Push thresholds: 0.01 is the least power that counts as a swing and 0.05 is the most;
		// velocity converts to power at a rate of 2, and position to distance at a rate of 1.
		scene.SwingNeedPower = 0.01f;
		scene.SwingMaxPower = 0.05f;
		scene.VelocityToPowerRate = 2;
		scene.PositionToDistanceRate = 1;
		// With equal minimum and maximum, the random hole distance is exactly distance.
		scene.RandMinDistance = scene.RandMaxDistance = distance;
		scene.RotationPercent = rotation;
		scene.ObjectBall = ball;
		scene.UICamera = SceneKit.Add<Camera>("Root/UI Root/Camera");
		scene.LabelDistance = SceneKit.Add<UILabel>("Root/UI Root/PanelMain/PanelTitle/PanelContent/PanelScore/SpriteDistance/LabelValue");
		scene.LabelUseCount = SceneKit.Add<UILabel>("Root/UI Root/PanelMain/PanelTitle/PanelContent/PanelScore/SpriteUseCount/LabelValue");
		SceneKit.Make("Root/UI Root/PanelMain/PanelTitle/PanelContent/SpriteLogoBack");
		scene.SliderTest = SceneKit.Add<UISlider>("Root/UI Root/PanelMain/SliderTest");
		scene.SpritePower = SceneKit.Add<UI2DSprite>("Root/UI Root/PanelMain/SpritePower");
		scene.ObjectArrow = SceneKit.Make(player + "Arrow");
		scene.ScriptArrow = scene.ObjectArrow.AddComponent<Mode2Arrow>();
		scene.ScriptArrow.PlayBandRotation = rotation;
		scene.ObjectArrowReference = SceneKit.Make(player + "ArrowReference");
		scene.listEndPoint = new List<GameObject> { hole };
		scene.ObjectPlayer = SceneKit.Make(game + "Player");
		scene.ObjectTees = SceneKit.Make(player + "tee");
		scene.ObjectArrowTarget = SceneKit.Make(game + "ArrowTarget");
		scene.PanelArrowTarget = SceneKit.Make(game + "PanelArrowTarget");
		scene.CameraPlayer = SceneKit.Make(player + "CameraPlayer", typeof(Camera), typeof(calmefen.SmoothFollowS)).GetComponent<Camera>();
		scene.ScriptGrid = grid;
		SceneKit.Run(1.1f);
		return scene;
	}

	// The band turned to the heading that points the arrow at the hole; the arrow locks after a second.
	static void Aim()
	{
		PlayBandData d = new PlayBandData();
		d.EulerAngles = new Vector3(160, 0, 0);
		PlayBand.Device1.OnIncomingDataEvent(d);
		SceneKit.Run(1.2f);
	}

	// The ball rolls on the green, which holds it up, until it stops or reaches the hole.
	static bool Roll(GameScene2 scene, float seconds)
	{
		Rigidbody rb = scene.ObjectBall.GetComponent<Rigidbody>();
		// Forty frames per simulated second, so Roll(scene, 10) steps at most 400 frames.
		for (int i = 0; i < seconds * 40; i++)
		{
			EngineHost.Frame();
			Vector3 p = scene.ObjectBall.transform.position;
			// The green holds the ball at 0.05 and drops its vertical speed, leaving only the roll
			// across the ground.
			if (p.y < 0.05f)
			{
				scene.ObjectBall.transform.position = new Vector3(p.x, 0.05f, p.z);
				rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
			}
			Vector3 d = scene.listEndPoint[0].transform.position - scene.ObjectBall.transform.position;
			// Coming within 0.2 of the hole in the horizontal plane counts as reaching it; the
			// hole's hit is fired by hand and the roll ends.
			if (new Vector2(d.x, d.z).magnitude < 0.2f)
			{
				SceneKit.Hit(scene.listEndPoint[0]);
				return true;
			}
		}
		return false;
	}

	// A fresh run: the band, held at the heading that points the arrow at the hole, is pushed
	// once the arrow has locked; its samples come from the plugin's sample file.
	[Fact]
	public void OnePushIntoTheHoleIsAHoleInOne()
	{
		SceneKit.Reset();
		List<string> samples = new List<string>();
		for (int i = 0; i < 100 + Band.Swing.Length; i++)
			samples.Add("0.4581,-0.8889,0,0,0," + (i < 100 ? 0 : Band.Swing[i - 100]).ToString(CultureInfo.InvariantCulture) + ",0");
		com.playband.unityplugin.PlayBandPlugin.SampleFile = Path.GetTempFileName();
		File.WriteAllLines(com.playband.unityplugin.PlayBandPlugin.SampleFile, samples);
		List<string> loaded = new List<string>();
		EngineHost.LevelLoaded += loaded.Add;
		GameScene2 scene = Build(6);
		SceneKit.Run(1.2f);
		// Before the roll no push is counted; by the time the ball reaches the hole, the single
		// push has been counted.
		Assert.Equal("0", scene.LabelUseCount.text);
		Assert.True(Roll(scene, 10));
		Assert.Equal("1", scene.LabelUseCount.text);
		Assert.Equal(1, PlayerPrefs.GetInt(GameKeys.kSwingCount));
		Assert.Equal((int)GameEndType.HoleInOne, PlayerPrefs.GetInt(GameKeys.kGameEndType));
		Assert.Equal(SceneNames.sGame2Scene, PlayerPrefs.GetString(GameKeys.kPrevSceneMode));
		SceneKit.Run(2.1f);
		SceneKit.ChangeMiddle();
		Assert.Equal(new[] { SceneNames.sResultScene }, loaded);
		SceneKit.Run(1.6f);
		// After 2.1 s and the transition there is one load of the result scene, and 1.6 s later
		// Root has been destroyed; Unity's overloaded == makes a destroyed object compare equal to
		// null.
		Assert.True(scene.Root == null);
	}

	[Fact]
	public void PushesWaitForTheArrowLockAndThreePushesDoWell()
	{
		SceneKit.Reset();
		GameScene2 scene = Build(8);
		Renderer arrow = scene.ObjectArrow.transform.GetChild(0).GetComponent<Renderer>();
		// A push made before the arrow locks is ignored, and the use count stays 0.
		SceneKit.Peak(0.05f, 160);
		Assert.Equal("0", scene.LabelUseCount.text);
		Aim();
		// The locked arrow turns green.
		Assert.Equal(Color.green, arrow.material.GetColor("_Color"));
		// Turning the wrist twice within a second frees the arrow again.
		PlayBand.Device1.OnRotateTriggerEvent(PlayBandAngleWay.ZWay_Left);
		PlayBand.Device1.OnRotateTriggerEvent(PlayBandAngleWay.ZWay_Right);
		Assert.Equal(Color.white, arrow.material.GetColor("_Color"));
		// After the unlock a push is ignored again, until the arrow relocks during the 1.1 s run.
		SceneKit.Peak(0.05f, 160);
		Assert.Equal("0", scene.LabelUseCount.text);
		SceneKit.Run(1.1f);

		for (int i = 1; i <= 2; i++)
		{
			// 0.015 is above the 0.01 minimum but too weak to reach the hole 8 away; each push
			// counts and the ball stops short.
			SceneKit.Peak(0.015f, 160);
			Assert.Equal(i.ToString(), scene.LabelUseCount.text);
			Assert.False(Roll(scene, 15));
			SceneKit.Run(1.1f);
		}
		// A full-power 0.05 push reaches the hole on the third push, which ends the game as
		// WellDone.
		SceneKit.Peak(0.05f, 160);
		Assert.True(Roll(scene, 10));
		Assert.Equal(3, PlayerPrefs.GetInt(GameKeys.kSwingCount));
		Assert.Equal((int)GameEndType.WellDone, PlayerPrefs.GetInt(GameKeys.kGameEndType));
	}
}
