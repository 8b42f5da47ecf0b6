/*
 * Drives a guide control through its steps on simulated frames and band events, and checks where
 * the highlighted buttons sit and which tips, steps and scenes are active. Guide builds the
 * control and its steps inactive, each test sets timings on them, and turning the control on
 * starts the run. SceneKit.Run then advances time in 0.025-second frames. The tests share
 * SceneKit's static scene, so each one begins with SceneKit.Reset.
 */
using UnityEngine;
using Xunit;

public class SceneGuideTests
{
	// A guide control with its steps as children; each step highlights one button and shows one tip.
	static GameGuideControl Guide(string root, float invokeTime, params string[] steps)
	{
		GameGuideControl control = SceneKit.Add<GameGuideControl>(root + "/GuideControl");
		control.InvokeTime = invokeTime;
		control.guideList = new GameGuideStep[steps.Length];
		for (int i = 0; i < steps.Length; i++)
		{
			GameGuideStep step = SceneKit.Add<GameGuideStep>(root + "/GuideControl/" + steps[i]);
			step.HighLightObjs = new[] { SceneKit.Make(root + "/PanelMain/Button" + i) };
			step.ShowObjs = new[] { SceneKit.Make(root + "/GuideControl/Tip" + i) };
			step.ShowObjs[0].SetActive(false);
			step.HighLightTime = 1;
			step.gameObject.SetActive(false);
			control.guideList[i] = step;
		}
		control.gameObject.SetActive(false);
		return control;
	}

	[Fact]
	public void StepsGoOnByTimeAndAHeldStepByForce()
	{
		SceneKit.Reset();
		// InvokeTime 0.5 delays the first step. Step 1 is held with AutoPlayStep off, so only a
		// forced NextStep can end it.
		GameGuideControl control = Guide("UI Root", 0.5f, "Step0", "Step1");
		control.guideList[1].AutoPlayStep = false;
		control.gameObject.SetActive(true);
		GameObject button0 = control.guideList[0].HighLightObjs[0], button1 = control.guideList[1].HighLightObjs[0];
		// 0.6 s is 24 frames, which is past the 0.5 s delay, so the first button is expected under
		// the control and its tip shown.
		SceneKit.Run(0.6f);
		Assert.Same(control.transform, button0.transform.parent);
		Assert.True(control.guideList[0].ShowObjs[0].activeSelf);

		// Another 1.1 s passes step 0's one-second HighLightTime. The button is expected back
		// under PanelMain, step 0 off, and step 1 current with its own button lifted.
		SceneKit.Run(1.1f);
		Assert.Equal("PanelMain", button0.transform.parent.name);
		Assert.False(control.guideList[0].gameObject.activeSelf);
		Assert.Same(control.guideList[1], control.getCurrentStep());
		Assert.Same(control.transform, button1.transform.parent);

		// Step 1 outlasts its HighLightTime here because it is held. NextStep(true) ends it, and
		// as the last step this also turns off the control, hides the tip and leaves no current
		// step.
		SceneKit.Run(1.5f);
		Assert.True(control.guideList[1].gameObject.activeSelf);
		control.NextStep(true);
		Assert.Equal("PanelMain", button1.transform.parent.name);
		Assert.False(control.guideList[1].ShowObjs[0].activeSelf);
		Assert.False(control.gameObject.activeSelf);
		Assert.Null(control.getCurrentStep());
	}

	[Fact]
	public void SelectGuideStep1EndsOnASideSwing()
	{
		SceneKit.Reset();
		PlayerPrefs.SetString(GameKeys.kPrevSceneMode, SceneNames.sGame2Scene);
		SelectScene scene = SceneSelectTests.Build();
		// Zero InvokeTime and 100-second highlights mean no step ends by time in this test. With
		// step 0 held, only band events can move the guide on.
		GameGuideControl control = Guide("UI Root", 0, "GuideStep1", "GuideStep2");
		control.guideList[0].AutoPlayStep = false;
		control.guideList[0].HighLightTime = 100;
		control.guideList[1].HighLightTime = 100;
		control.gameObject.SetActive(true);
		SceneKit.Run(0.1f);
		// After an Up way at pitch 45 and then a Left way, GuideStep2 is expected to be current.
		// Confirm then completes the selection, and the mode stored in kPrevSceneMode is the scene
		// that loads.
		SceneKit.Way(PlayBandDirection.Up, 45);
		SceneKit.Run(0.4f);
		SceneKit.Way(PlayBandDirection.Left);
		Assert.Equal("GuideStep2", control.getCurrentStep().name);
		SceneKit.Run(0.7f);
		SceneSelectTests.Confirm(scene);
		Assert.Equal(SceneNames.sGame2Scene, Application.loadedLevelName);
	}

	[Fact]
	public void Game1GuideEndsAfterASwingAndLoadsGame1()
	{
		SceneKit.Reset();
		// The loaded level is set to the game 1 guide scene before the scene is built. After 1.1 s
		// the guide player is expected to be in GuideSwing.
		Application.loadedLevelName = SceneNames.sGame1SceneGuide;
		SceneGame1Tests.Build();
		GameGuide guide = SceneKit.Add<GameGuide>("Root/UI Root/PanelGuide");
		guide.AnimatorPlayer = SceneKit.Add<Animator>("Root/PanelGame/GuidePlayer");
		guide.GuideEndUi = SceneKit.Make("Root/UI Root/PanelGuide/Guider_end");
		guide.GuideEndUi.SetActive(false);
		SceneKit.Run(1.1f);
		Assert.True(guide.AnimatorPlayer.GetCurrentAnimatorStateInfo(0).IsName("GuideSwing"));
		// After one swing, 2.1 s is expected to show the end UI, and 2.1 s more to load the plain
		// game 1 scene.
		SceneGame1Tests.Swing(30);
		SceneKit.Run(2.1f);
		Assert.True(guide.GuideEndUi.activeSelf);
		SceneKit.Run(2.1f);
		Assert.Equal(SceneNames.sGame1Scene, Application.loadedLevelName);
	}
}
