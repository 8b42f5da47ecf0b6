/*
 * Builds the result scene over the shared stage and checks how it ranks a finished game's score in
 * a table stored in PlayerPrefs, then writes that table back. It also checks which panel and
 * message are shown, and which scene a band swing loads. Each test writes its PlayerPrefs before
 * Build, since the labels are asserted as soon as Build's 1.1 s of frames ends. Rank tables are
 * PlayerPrefs ints keyed by a format string filled with the index.
 */
using UnityEngine;
using Xunit;

public class SceneResultTests
{
	/// <summary>
	/// Wires each label, panel and button by its path. Game 1 gets five message objects and game 2
	/// gets three, so the scene can turn one on. Only game 1's rank, history and score labels are
	/// assigned to fields here.
	/// </summary>
	static ResultScene Build()
	{
		SceneKit.Stage();
		string panel = "UI Root/PanelMain/PanelScore/";
		ResultScene scene = SceneKit.Add<ResultScene>("UI Root");
		scene.LabelCurrentScore = SceneKit.Add<UILabel>(panel + "PanelGame1/SpriteSwingCount/LabelValue");
		scene.LabelHistory = SceneKit.Add<UILabel>(panel + "PanelGame1/SpriteHistory/LabelValue");
		scene.LabelCurrentRank = SceneKit.Add<UILabel>(panel + "PanelGame1/SpriteRank/LabelValue");
		scene.LabelMaxDistance = SceneKit.Add<UILabel>(panel + "PanelGame1/SpriteDistance/LabelValue");
		foreach (string s in new[] { "SpriteUseCount", "SpriteHistory", "SpriteRank" }) SceneKit.Add<UILabel>(panel + "PanelGame2/" + s + "/LabelValue");
		for (int i = 0; i < 5; i++) SceneKit.Make(panel + "PanelGame1/SpriteMessage/Message/msg" + i);
		for (int i = 0; i < 3; i++) SceneKit.Make(panel + "PanelGame2/SpriteMessage/Message/msg" + i);
		scene.PanelGame1 = SceneKit.Make(panel + "PanelGame1");
		scene.PanelGame2 = SceneKit.Make(panel + "PanelGame2");
		scene.ButtonAgain = SceneKit.Make(panel + "UIButtonAgain", typeof(Animator), typeof(UIButton)).GetComponent<UIButton>();
		scene.ButtonBack = SceneKit.Make(panel + "UIButtonBack", typeof(Animator), typeof(UIButton)).GetComponent<UIButton>();
		SceneKit.Run(1.1f);
		return scene;
	}

	/// <summary>
	/// Stores table[i] under string.Format(format, i), so entry 0 is the top. For example,
	/// Rank(kFormatRank1, 200, 120) writes keys for indexes 0 and 1.
	/// </summary>
	static void Rank(string format, params int[] table)
	{
		for (int i = 0; i < table.Length; i++) PlayerPrefs.SetInt(string.Format(format, i), table[i]);
	}

	/// <summary>
	/// The path is relative to the panel. A missing msg object makes Find return null, and the test
	/// fails with a null reference.
	/// </summary>
	static bool Message(GameObject panel, int index)
	{
		return panel.transform.Find("SpriteMessage/Message/msg" + index).gameObject.activeSelf;
	}

	[Fact]
	public void Game1DistanceTakesItsRankAndLeftReturnsToStart()
	{
		SceneKit.Reset();
		PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame1Scene);
		PlayerPrefs.SetInt(GameKeys.kCurrentScore, 150);
		PlayerPrefs.SetInt(GameKeys.kSwingCount, 15);
		PlayerPrefs.SetInt(GameKeys.kGameEndType, (int)GameEndType.Other);
		// A distance of 150 falls between 200 and 120, so it takes rank 2. The table shifts to
		// 200, 150, 120, which the checks on indexes 1 and 2 confirm, and the history label shows
		// the top entry, 200.
		Rank(GameKeys.kFormatRank1, 200, 120);
		ResultScene scene = Build();
		Assert.Equal("2", scene.LabelCurrentRank.text);
		Assert.Equal("200", scene.LabelHistory.text);
		Assert.Equal("150", scene.LabelMaxDistance.text);
		Assert.Equal("15", scene.LabelCurrentScore.text);
		Assert.Equal(150, PlayerPrefs.GetInt(string.Format(GameKeys.kFormatRank1, 1)));
		Assert.Equal(120, PlayerPrefs.GetInt(string.Format(GameKeys.kFormatRank1, 2)));
		// With GameEndType.Other, msg4 is expected on, msg0 off, and the game 2 panel hidden.
		Assert.True(Message(scene.PanelGame1, 4));
		Assert.False(Message(scene.PanelGame1, 0));
		Assert.False(scene.PanelGame2.activeSelf);

		// A Left way is expected to play the again button's exit state. After the change effect's
		// middle, the start scene loads.
		SceneKit.Way(PlayBandDirection.Left);
		SceneKit.Run(0.4f);
		Assert.True(scene.ButtonAgain.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ButtonAgainExit"));
		SceneKit.Run(1.1f);
		SceneKit.ChangeMiddle();
		Assert.Equal(SceneNames.sStartScene, Application.loadedLevelName);
	}

	[Fact]
	public void Game2FewerPushesRankHigherAndRightRestarts()
	{
		SceneKit.Reset();
		PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame2Scene);
		PlayerPrefs.SetInt(GameKeys.kSwingCount, 2);
		PlayerPrefs.SetInt(GameKeys.kGameEndType, (int)GameEndType.WellDone);
		// In game 2 fewer pushes rank higher. A score of 2 beats both 3 and 5, so it takes rank 1,
		// and the history label shows the new best, 2.
		Rank(GameKeys.kFormatRank2, 3, 5);
		ResultScene scene = Build();
		Assert.Equal("1", scene.LabelCurrentRank.text);
		Assert.Equal("2", scene.LabelHistory.text);
		Assert.Equal("2", scene.LabelCurrentScore.text);
		// The scene is expected to point LabelCurrentRank at game 2's own label, because Build
		// wired only game 1's.
		Assert.Same(GameObject.Find("PanelGame2/SpriteRank/LabelValue").GetComponent<UILabel>(), scene.LabelCurrentRank);
		Assert.True(Message(scene.PanelGame2, 1));
		Assert.False(scene.PanelGame1.activeSelf);

		// The game 2 scene loads, not the start scene that a Left alone leads to, so the Right
		// decides and the later Left changes nothing.
		SceneKit.Way(PlayBandDirection.Right);
		SceneKit.Way(PlayBandDirection.Left);
		SceneKit.Run(1.5f);
		SceneKit.ChangeMiddle();
		Assert.Equal(SceneNames.sGame2Scene, Application.loadedLevelName);
	}

	[Fact]
	public void AScoreBelowAFullTableIsNotEntered()
	{
		SceneKit.Reset();
		PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame1Scene);
		PlayerPrefs.SetInt(GameKeys.kCurrentScore, 10);
		PlayerPrefs.SetInt(GameKeys.kGameEndType, (int)GameEndType.OB);
		// Twenty entries fill the table, running from 300 down by 10 to 110. A score of 10 is
		// below the last entry, so the rank reads 21 and every stored entry stays as it was.
		int[] table = new int[20];
		for (int i = 0; i < 20; i++) table[i] = 300 - i * 10;
		Rank(GameKeys.kFormatRank1, table);
		ResultScene scene = Build();
		Assert.Equal("21", scene.LabelCurrentRank.text);
		for (int i = 0; i < 20; i++) Assert.Equal(table[i], PlayerPrefs.GetInt(string.Format(GameKeys.kFormatRank1, i)));
		// With GameEndType.OB, msg0 is expected on.
		Assert.True(Message(scene.PanelGame1, 0));
	}
}
