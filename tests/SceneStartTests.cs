/*
 * Builds the start scene and checks that an Up way picks mode 1 and a Down way picks mode 2. The
 * chosen mode is stored in kPrevSceneMode, and the select scene loads, going through its guide
 * only when kSelectSceneGuide is not yet set. After the change, the course object stays and the
 * scene's band handler is cleared.
 */
using CavyPlayBand;
using UnityEngine;
using Xunit;

public class SceneStartTests
{
	static void Build()
	{
		SceneKit.Stage();
		SceneKit.Make("UI Root/PanelLogo/SpriteTitle");
		SceneKit.Make("UI Root/PanelMain/ButtonMode_1/SpriteTitle/SpriteSelect").SetActive(false);
		SceneKit.Make("UI Root/PanelMain/ButtonMode_2/SpriteTitle/SpriteSelect").SetActive(false);
		SceneKit.Make("UI Root", typeof(Animator), typeof(StartScene));
		SceneKit.Run(0.8f);
	}

	[Fact]
	public void UpSwingPicksMode1AndOpensTheSelectGuide()
	{
		SceneKit.Reset();
		Build();
		// The select mark shows at once on the Up. The mode is stored within 0.5 s, and the guide
		// scene loads within 1.1 s more, setting kSelectSceneGuide.
		SceneKit.Way(PlayBandDirection.Up);
		Assert.True(SceneKit.Make("UI Root/PanelMain/ButtonMode_1/SpriteTitle/SpriteSelect").activeSelf);
		Assert.False(SceneKit.Make("UI Root/PanelMain/ButtonMode_2/SpriteTitle/SpriteSelect").activeSelf);
		SceneKit.Run(0.5f);
		Assert.Equal(SceneNames.sGame1Scene, PlayerPrefs.GetString(GameKeys.kPrevSceneMode));
		SceneKit.Run(1.1f);
		Assert.Equal(SceneNames.sSelectSceneGuide, Application.loadedLevelName);
		Assert.True(PlayerPrefs.HasKey(GameKeys.kSelectSceneGuide));
		// The course stays for the next scene; the scene's band handler goes.
		Assert.NotNull(GameObject.Find("PanelGolf"));
		Assert.Null(PlayBand.Device1.On4WayTriggerEventV);
	}

	[Fact]
	public void DownSwingPicksMode2OnceAndSkipsASeenGuide()
	{
		SceneKit.Reset();
		PlayerPrefs.SetInt(GameKeys.kSelectSceneGuide, 1);
		Build();
		// Down picks mode 2, and the Up right after it is expected to be ignored, since mode 2 is
		// what gets stored. With the guide key already set, the plain select scene loads.
		SceneKit.Way(PlayBandDirection.Down);
		SceneKit.Way(PlayBandDirection.Up);
		SceneKit.Run(1.6f);
		Assert.Equal(SceneNames.sGame2Scene, PlayerPrefs.GetString(GameKeys.kPrevSceneMode));
		Assert.Equal(SceneNames.sSelectScene, Application.loadedLevelName);
	}
}
