/*
 * Plays game 1 against a scene built in code. Build creates the object paths that GameScene1's
 * Reset looks up. Swing and Land drive the band samples and the ball's flight through SceneKit.
 * The tests read the scene's labels, out-of-bounds animators and effects, along with the
 * PlayerPrefs written when a round ends. Each test runs 1.1 s after building, before the first
 * swing. A round ends after three out-of-bounds shots or at the swing limit; the band's data
 * handler is then cleared, and the player's end animation must be entered before the result is
 * stored.
 */
using CavyPlayBand;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneGame1Tests
{
	// Game 1 as its scene holds it, wired the way the editor's Reset wires GameScene1.
	internal static GameScene1 Build(string player = "Girl")
	{
		SceneKit.Stage();
		// The chosen player is stored before the scene exists, under the key the scene reads.
		PlayerPrefs.SetString(GameKeys.kCurrentSelectPlayer, player);
		string ui = "Root/UI Root/PanelMain/", score = ui + "PanelTitle/PanelContent/PanelScore/", game = "Root/PanelGame/";
		foreach (string p in new[] { "PanelPrevScore/LabelValue", "PanelMaxScore/LabelValue", "PanelCurrent/LabelValueLeft" })
			SceneKit.Make(score + p, typeof(UILabel));
		// ob1 to ob3 get one animator each, one per out-of-bounds shot; ListOB indexes them from
		// 0.
		for (int i = 1; i <= 3; i++) SceneKit.Make(score + "PanelOB/ob" + i, typeof(Animator));
		SceneKit.Make(ui + "PanelTitle/PanelContent/SpriteBackDown");
		SceneKit.Make(ui + "SliderTest", typeof(UISlider));
		SceneKit.Make(ui + "SpriteCurrent/LabelValue", typeof(UILabel));
		SceneKit.Make(ui + "SpriteOB", typeof(UI2DSprite));
		SceneKit.Make(ui + "SpriteShowOB", typeof(UI2DSprite), typeof(Animator));
		for (int i = 1; i <= 5; i++) SceneKit.Make("Root/UI Root/PanelGameEndMSG/msg" + i);
		SceneKit.Make("Root/UI Root/PanelGameEndMSG", typeof(GameEndEvent));
		// The golfer stands side-on: his forward is across the fairway, which runs toward -z.
		foreach (string n in new[] { "Girl", "Man", "Woman" })
			SceneKit.Make(game + "Player/" + n, typeof(Animator), typeof(AnimatorRecord)).transform.localEulerAngles = new Vector3(0, 90, 0);
		SceneKit.Make(game + "ball", typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer));
		for (int i = 1; i <= 4; i++)
		{
			SceneKit.Make(ui + "Evaluate/Sprite" + i, typeof(UI2DSprite));
			SceneKit.Make(game + "tee/golf_hit_" + i);
			SceneKit.Make(game + "ball/golf_qiu_" + i);
		}
		SceneKit.Make(game + "ball/shakeng");
		SceneKit.Make(game + "ball/shuihua");
		SceneKit.Make(game + "tee/golf_qiu_best/qiu", typeof(ParticleSystem));
		SceneKit.Make(game + "CameraPosition1");
		SceneKit.Make(game + "CameraPosition2");
		// The out-of-bounds lines, each drawn from far to near, 30 m either side of the fairway.
		foreach (string side in new[] { "L", "R" })
		{
			float x = side == "L" ? -30 : 30;
			SceneKit.Make(game + "PanelOB/" + side, typeof(SpriteRenderer));
			SceneKit.Make(game + "PanelOB/" + side + "/far").transform.position = new Vector3(x, 0, -300);
			SceneKit.Make(game + "PanelOB/" + side + "/near").transform.position = new Vector3(x, 0, 0);
		}
		SceneKit.Make("Root/PlayBandRotationPercent", typeof(PlayBandRotationPercent));
		GameScene1 scene = SceneKit.Make("Root/UI Root/PanelMain", typeof(Animator)).AddComponent<GameScene1>();
		scene.ListCameraPoisition = new List<GameObject>();
		// SendMessage invokes the component's Reset, which is expected to fill the scene's fields
		// from the objects made above.
		scene.gameObject.SendMessage("Reset");
		// The end messages start hidden, so a test can tell which one the end of the round shows.
		foreach (GameObject msg in scene.SpriteGameEndText) msg.SetActive(false);
		return scene;
	}

	// The club raised for that many samples, then the swing's peak, heading that way (150 is
	// straight down the fairway).
	internal static void Swing(int samples, float heading = 150)
	{
		// Each Feed call is one band sample; the number of lift samples is what the grading test
		// varies.
		for (int i = 0; i < samples; i++) SceneKit.Feed(-70);
		SceneKit.Peak(0.4f, heading);
	}

	// The ball flies until it comes down on that ground, which stops it; then the shot is shown.
	internal static void Land(string ground = "territory")
	{
		GameObject ball = GameObject.Find("ball");
		// The loop runs at most 400 frames and stops once the ball drops below y = 0.
		for (int i = 0; i < 400 && ball.transform.position.y >= 0; i++) EngineHost.Frame();
		// The ball is stopped by hand before the ground is hit, so it rests where it crossed y =
		// 0.
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		SceneKit.Hit(GameObject.Find("PanelGolf/" + ground));
		// 1.7 s lets the shot's result and scores appear before the caller asserts.
		SceneKit.Run(1.7f);
	}

	static void IntoLake()
	{
		Swing(30);
		SceneKit.Run(0.3f);
		// The lake is hit 0.3 s after the swing, while the ball is still in flight.
		SceneKit.Hit(GameObject.Find("PanelGolf/lake"));
		SceneKit.Run(1.7f);
	}

	static string State(GameObject go)
	{
		AnimatorStateInfo s = go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		// Returns the first listed state that layer 0 matches, and "?" if none of them matches.
		foreach (string n in new[] { "Rotation", "SwingHappy", "SwingSad", "SceneEnd", "" }) if (s.IsName(n)) return n;
		return "?";
	}

	[Fact]
	public void ShotIsMeasuredAndThreeOutOfBoundsEndTheRound()
	{
		SceneKit.Reset();
		GameScene1 scene = Build();
		SceneKit.Run(1.1f);

		Swing(8);
		Land();
		// With no earlier shot, the distance is both the previous and the best score, and the
		// swing count label moves on to 2.
		int distance = int.Parse(scene.LabelPrevScore.text);
		Assert.InRange(distance, 50, 400);
		Assert.Equal(distance.ToString(), scene.LabelMaxScore.text);
		Assert.Equal("2", scene.LabelCurrenSwingCount.text);

		// Three lake shots make three out-of-bounds, so the third OB animator is rotating.
		for (int i = 0; i < 3; i++) IntoLake();
		Assert.Equal("Rotation", State(scene.ListOB[2]));
		SceneKit.Run(1.1f);
		// With the round over, the band's data handler is cleared and the girl is flagged for the
		// sad swing; entering that state lets the scene store the result.
		Assert.Null(PlayBand.Device1.OnIncomingDataEvent);
		GameObject player = GameObject.Find("Player/Girl");
		Assert.True(player.GetComponent<Animator>().GetBool("isSwingSad"));
		SceneKit.Enter(player, "SwingSad");
		SceneKit.Run(1.1f);
		// The stored values are the OB end type, the best distance as the score, a swing count of
		// 5 and game 1 as the previous scene.
		Assert.Equal((int)GameEndType.OB, PlayerPrefs.GetInt(GameKeys.kGameEndType));
		Assert.Equal(distance, PlayerPrefs.GetInt(GameKeys.kCurrentScore));
		Assert.Equal(5, PlayerPrefs.GetInt(GameKeys.kSwingCount));
		Assert.Equal(SceneNames.sGame1Scene, PlayerPrefs.GetString(GameKeys.kPrevSceneMode));
		Assert.True(scene.SpriteGameEndText[0].activeSelf);

		// OnGame1End on the message panel leads to the result scene once ChangeMiddle completes
		// the transition.
		GameObject.Find("PanelGameEndMSG").SendMessage("OnGame1End");
		SceneKit.ChangeMiddle();
		Assert.Equal(SceneNames.sResultScene, Application.loadedLevelName);
	}

	[Fact]
	public void SwingIsGradedAgainstTheReferenceSwing()
	{
		SceneKit.Reset();
		GameScene1 scene = Build();
		SceneKit.Run(1.1f);
		// The reference holds 18 samples a still band matches: a short lift matches in full, a long
		// one (25 samples or more) 18 of 25; a swing 70 degrees off loses 0.45 more.
		int[] samples = { 8, 30, 8, 30 };
		float[] heading = { 150, 150, 80, 80 };
		GameScene1.Evaluate[] expect = { GameScene1.Evaluate.Perfect, GameScene1.Evaluate.Nice, GameScene1.Evaluate.Normal, GameScene1.Evaluate.Miss };
		for (int i = 0; i < 4; i++)
		{
			// Swing i uses samples[i] and heading[i], and exactly one of the four prompt effects
			// is shown: the one at the expected grade's index.
			Swing(samples[i], heading[i]);
			for (int k = 0; k < 4; k++)
				Assert.Equal(k == (int)expect[i], scene.ListBallPromptEffect[k].activeSelf);
			if (i == 0)
			{
				// A near-perfect swing is replayed from the replay cameras.
				SceneKit.Run(0.5f);
				Assert.True(scene.ParticleBestHitReplay.gameObject.activeSelf);
			}
			// Each shot is landed before the next swing starts.
			Land();
			if (i == 2)
			{
				// The long sideways shot lands beyond the right-hand line.
				Assert.Equal("Rotation", State(scene.ListOB[0]));
				Assert.Equal("0", scene.LabelPrevScore.text);
			}
		}
	}

	[Fact]
	public void WithNoPlayerChosenTheGirlPlaysAndALevelArmHoldsHalfThePrepare()
	{
		SceneKit.Reset();
		Build();
		// Deleting the stored player after Build but before the scene starts leaves no choice, so
		// the girl is shown.
		PlayerPrefs.DeleteKey(GameKeys.kCurrentSelectPlayer);
		SceneKit.Run(1.1f);
		GameObject player = GameObject.Find("Player/Girl");
		Assert.True(player.activeSelf);
		// Level, the band is halfway from the prepare angle to the lift-up angle.
		for (int i = 0; i < 40; i++) SceneKit.Feed(0);
		AnimatorStateInfo state = player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		Assert.True(state.IsName(ActionNames.sGameMode1_PlayerPrepare));
		// The check is made to two decimal places after 40 level samples.
		Assert.Equal(0.5f, state.normalizedTime, 2);
	}

	[Fact]
	public void BunkerIsOutOfBoundsAndTheSwingLimitEndsWithTheGrade()
	{
		SceneKit.Reset();
		GameScene1 scene = Build();
		SceneKit.Run(1.1f);
		Swing(30);
		SceneKit.Run(0.3f);
		// Hitting the bunker stops the ball at once, shows the bunker effect and plays glf_017 on
		// exactly one of PanelMain's audio sources.
		SceneKit.Hit(GameObject.Find("PanelGolf/dust"));
		Assert.True(scene.EffectBallInBunker.activeSelf);
		Assert.Single(scene.GetComponents<AudioSource>(), a => a.clip.name == "glf_017");
		Assert.Equal(Vector3.zero, scene.ObjectBall.GetComponent<Rigidbody>().velocity);
		SceneKit.Run(1.7f);
		// The bunker counts as the first out-of-bounds: only ob1 rotates, and ob2 stays in its
		// unnamed state.
		Assert.Equal("Rotation", State(scene.ListOB[0]));
		Assert.Equal("", State(scene.ListOB[1]));

		// swings starts at 1 for the bunker shot; fair shots follow until the handler is cleared
		// or GameMode1_MaxSwingCount is reached, and the label then reads 15.
		int swings = 1;
		while (PlayBand.Device1.OnIncomingDataEvent != null && swings < GameGlobleParam.GameMode1_MaxSwingCount)
		{
			Swing(8);
			Land();
			SceneKit.Run(1.1f);
			swings++;
		}
		Assert.Null(PlayBand.Device1.OnIncomingDataEvent);
		Assert.Equal("15", scene.LabelCurrenSwingCount.text);
		GameObject player = GameObject.Find("Player/Girl");
		Assert.True(player.GetComponent<Animator>().GetBool("isSwingHappy"));
		SceneKit.Enter(player, "SwingHappy");
		SceneKit.Run(1.1f);
		// With the limit reached short of three out-of-bounds, the happy ending is stored as
		// Perfect, with the best distance as the score.
		Assert.Equal((int)GameEndType.Perfect, PlayerPrefs.GetInt(GameKeys.kGameEndType));
		Assert.Equal(15, PlayerPrefs.GetInt(GameKeys.kSwingCount));
		Assert.Equal(int.Parse(scene.LabelMaxScore.text), PlayerPrefs.GetInt(GameKeys.kCurrentScore));
		Assert.True(scene.SpriteGameEndText[1].activeSelf);
	}
}
