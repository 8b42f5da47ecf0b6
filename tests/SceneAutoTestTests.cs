/*
 * Exercises the AutoTest component against the select scene. Each test builds the scene, attaches
 * AutoTest objects whose rounds name a target and a message, advances time with SceneKit.Run, and
 * then reads which player the scene's SwapMoveAction has selected. AutoTest.OpenAutoTest is a
 * static switch that the tests set before building. Each test starts with SceneKit.Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneAutoTestTests
{
	// A test under the scene's Tests node that sends one message to the select scene per round.
	static AutoTest Test(string name, string message, GameObject target)
	{
		AutoTest test = SceneKit.Add<AutoTest>("Tests/" + name);
		AutoTest.ListAutoInfo.Info info = new AutoTest.ListAutoInfo.Info();
		info.Target = target;
		info.FuncName = message;
		AutoTest.ListAutoInfo round = new AutoTest.ListAutoInfo();
		round.ListInfo = new List<AutoTest.ListAutoInfo.Info> { info };
		// Only one round is added, so ListTestInfo[0] in the callers is this round.
		test.ListTestInfo.Add(round);
		return test;
	}

	static SelectScene Select()
	{
		Application.LoadLevel(SceneNames.sSelectScene);
		// The load is followed by one frame before SceneSelectTests.Build makes the scene's
		// objects.
		EngineHost.Frame();
		return SceneSelectTests.Build();
	}

	static string Selected(SelectScene scene)
	{
		return scene.SwapMoveAction.CurrentSelect.selectObject.name;
	}

	[Fact]
	public void RoundsSendTheirMessageLoopTimeTimes()
	{
		SceneKit.Reset();
		AutoTest.OpenAutoTest = true;
		SelectScene scene = Select();
		// LoopTime 2 on the only round: the scene moves right from the man to the girl and then to
		// the woman, and it is still on the woman after a further 1.5 s, so no third message is
		// sent.
		Test("A", "OnClickRight", scene.gameObject).ListTestInfo[0].LoopTime = 2;
		SceneKit.Run(1.3f);
		Assert.Equal(GamePlayerName.sGirl, Selected(scene));
		SceneKit.Run(1.5f);
		Assert.Equal(GamePlayerName.sWomam, Selected(scene));
		SceneKit.Run(1.5f);
		Assert.Equal(GamePlayerName.sWomam, Selected(scene));
	}

	[Fact]
	public void NothingIsSentUnlessAutoTestIsOpen()
	{
		SceneKit.Reset();
		SelectScene scene = Select();
		AutoTest test = Test("A", "OnClickRight", scene.gameObject);
		SceneKit.Run(2.5f);
		// With OpenAutoTest left unset, the rounds are expected to be cleared and the selection to
		// stay on the man, the starting player.
		Assert.Empty(test.ListTestInfo);
		Assert.Equal(GamePlayerName.sMan, Selected(scene));
	}

	[Fact]
	public void NextTestTakesOverWhenTheSceneLoadsAgain()
	{
		SceneKit.Reset();
		AutoTest.OpenAutoTest = true;
		AutoTest a = null, b = null;
		// The handler runs on every level load, so each load builds a fresh scene with two tests:
		// A is active, sends OnClickLeft and points to B, while B starts inactive and sends
		// OnClickRight. The handler reassigns a and b on each load, so the later asserts look at
		// the second load's objects.
		EngineHost.LevelLoaded += (level) =>
		{
			SelectScene s = SceneSelectTests.Build();
			a = Test("A", "OnClickLeft", s.gameObject);
			b = Test("B", "OnClickRight", s.gameObject);
			b.gameObject.SetActive(false);
			a.NextTest = b;
		};
		Application.LoadLevel(SceneNames.sSelectScene);
		SceneKit.Run(1.3f);
		// On the first load A runs, and one left move from the man gives the woman.
		Assert.Equal(GamePlayerName.sWomam, Selected(GameObject.FindObjectOfType<SelectScene>()));

		Application.LoadLevel(SceneNames.sSelectScene);
		SceneKit.Run(1.3f);
		// After the second load A has handed over: A is inactive, B is active, and one right move
		// from the man gives the girl.
		Assert.False(a.gameObject.activeSelf);
		Assert.True(b.gameObject.activeSelf);
		Assert.Equal(GamePlayerName.sGirl, Selected(GameObject.FindObjectOfType<SelectScene>()));
	}
}
