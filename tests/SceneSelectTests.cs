/*
 * Builds the player select scene on the shared stage. It checks that Left and Right ways turn the
 * carousel, that an Up way with enough pitch confirms the selected player, and that stored mode
 * and guide keys decide the scene that loads. Confirm stands in for the animator controller: it
 * enters the End state by hand, then runs frames until the change effect's middle.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneSelectTests
{
	// The three players on the carousel, Man in the middle (the selected place).
	internal static SelectScene Build()
	{
		SceneKit.Stage();
		SceneKit.Make("Directional light");
		foreach (string b in new[] { "UIButtonLeft", "UIButtonRight", "UIButtonUp" }) SceneKit.Make("UI Root/PanelMain/" + b);
		calmefen.SwapMoveAction swap = SceneKit.Add<calmefen.SwapMoveAction>("Players");
		string[] names = { GamePlayerName.sGirl, GamePlayerName.sMan, GamePlayerName.sWomam };
		for (int i = 0; i < 3; i++)
		{
			GameObject p = SceneKit.Make("Players/" + names[i], typeof(Animator), typeof(AnimatorRecord));
			p.transform.position = new Vector3(i * 2 - 2, 0, 0);
			swap.ListObjects.Add(p);
		}
		swap.SelectIndex = 1;
		SelectScene scene = SceneKit.Make("UI Root", typeof(Animator)).AddComponent<SelectScene>();
		scene.PanelMain = SceneKit.Make("UI Root/PanelMain");
		scene.SwapMoveAction = swap;
		scene.TitleAnimator = SceneKit.Add<Animator>("UI Root/PanelMain/Title");
		scene.PlayerNameGirl = SceneKit.Make("UI Root/PanelMain/Names/Girl");
		scene.PlayerNameMan = SceneKit.Make("UI Root/PanelMain/Names/Man");
		scene.PlayerNameWoman = SceneKit.Make("UI Root/PanelMain/Names/Woman");
		return scene;
	}

	// The chosen player finishes its "End" state, turns back to face the camera, then the scene
	// ends and changes.
	internal static void Confirm(SelectScene scene)
	{
		// An Up way at pitch 45 is expected to set isEnd on the chosen player. Then 6.5 s at 0.02
		// s steps, which is 325 frames, lets End finish and the player turn back before the
		// change.
		SceneKit.Way(PlayBandDirection.Up, 45);
		SceneKit.Run(0.4f);
		GameObject chosen = scene.SwapMoveAction.CurrentSelect.selectObject;
		Assert.True(chosen.GetComponent<Animator>().GetBool("isEnd"));
		SceneKit.Enter(chosen, "End");
		SceneKit.Run(6.5f, 0.02f);
		SceneKit.ChangeMiddle();
	}

	[Fact]
	public void LeftChangesPlayerAndUpLoadsTheModesGame()
	{
		SceneKit.Reset();
		PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame2Scene);
		SelectScene scene = Build();
		SceneKit.Run(0.1f);
		Assert.True(scene.PlayerNameMan.activeSelf);
		// One Left is expected to select Woman. The 0.7 s lets the carousel settle before her name
		// shows and Man's hides.
		SceneKit.Way(PlayBandDirection.Left);
		SceneKit.Run(0.7f);
		Assert.True(scene.PlayerNameWoman.activeSelf);
		Assert.False(scene.PlayerNameMan.activeSelf);
		Confirm(scene);
		// The confirmed player's name is stored in kCurrentSelectPlayer, and the mode that was
		// stored beforehand is the level that loads.
		Assert.Equal(GamePlayerName.sWomam, PlayerPrefs.GetString(GameKeys.kCurrentSelectPlayer));
		Assert.Equal(SceneNames.sGame2Scene, Application.loadedLevelName);
	}

	[Fact]
	public void SwingsWaitForTheCarouselAndALowUpIsIgnored()
	{
		SceneKit.Reset();
		SelectScene scene = Build();
		SceneKit.Run(0.1f);
		// Two quick Rights while the carousel still moves are expected to count as one step,
		// leaving Girl selected. An Up at pitch 20 is too low to confirm, so isEnd stays false.
		SceneKit.Way(PlayBandDirection.Right);
		SceneKit.Way(PlayBandDirection.Right);
		SceneKit.Way(PlayBandDirection.Up, 20);
		SceneKit.Run(0.7f);
		Assert.Equal(GamePlayerName.sGirl, scene.SwapMoveAction.CurrentSelect.selectObject.name);
		Assert.True(scene.PlayerNameGirl.activeSelf);
		Assert.False(scene.SwapMoveAction.CurrentSelect.selectObject.GetComponent<Animator>().GetBool("isEnd"));
		// Without a mode from the start scene, game 1 is played, through its guide the first time.
		Confirm(scene);
		// With no mode stored, the game 1 guide scene loads, kPrevSceneMode becomes game 1, and
		// the game 1 guide key is written.
		Assert.Equal(SceneNames.sGame1SceneGuide, Application.loadedLevelName);
		Assert.Equal(SceneNames.sGame1Scene, PlayerPrefs.GetString(GameKeys.kPrevSceneMode));
		Assert.True(PlayerPrefs.HasKey(GameKeys.kGame1SceneGuide));
	}
}
