// Game support: scene services, camera follow, geometry and particles, the mode 2 grid, the
// calibration warning, water tiles, English layout, and the calmefen action and carousel rules the
// scenes rest on.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Xunit;

public class GameSupportTests
{
    // The scenes' statics reset as for a scene (on the default platform); LanguageManager forgets destroyed objects and
    // takes the (reset) system language again.
    static void ResetGame()
    {
        SceneKit.Reset(RuntimePlatform.WindowsEditor);
        LanguageManager.autoChangeLanguage();
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        // The default tolerance is 0.001 in world units; tests that sample motion frame by frame
        // pass a wider one.
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
    }

    static GameObject Child(GameObject parent, string name)
    {
        // In Unity, SetParent without a second argument keeps the child's world position.
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    [Fact]
    public void SceneManager_CallsBackAtAnimatorAndAudioEnd_LoadsScenes_KeepsMainCamera()
    {
        // Frames run 0.025 s each, as the first progress value in
        // Actions_StopByNameStopsOnlyThatOne_FrameFuncSeesTheProgress shows. The clip is 22050
        // samples at 44100 Hz, so 0.5 s or 20 frames long: it has not ended after 16 frames, has
        // ended after 24, and its AudioSource is removed with it. The animator's end arrives
        // between 24 and 44 frames, and only once.
        ResetGame();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        SceneManager.initGameCamera();
        Assert.Same(camera, SceneManager.MainCamera());

        var owner = new GameObject("SelectScene");
        owner.AddComponent<Animator>();
        var animatorEnds = new List<Animator>();
        SceneManager.runAnimator(owner, animator => animatorEnds.Add(animator));
        var audioEnds = new List<string>();
        SceneManager.getInstance().onAudioPlayEndCallFunc = source => audioEnds.Add(source.clip.name);
        EngineHost.RegisterResource("Sounds/glf_012", AudioClip.Create("glf_012", 22050, 1, 44100, false));
        SceneManager.playAudio(owner, "Sounds/glf_012");

        EngineHost.Frames(16);
        Assert.Empty(audioEnds);
        EngineHost.Frames(8);
        Assert.Equal(new[] { "glf_012" }, audioEnds);
        Assert.Empty(owner.GetComponents<AudioSource>());
        Assert.Empty(animatorEnds);
        EngineHost.Frames(20);
        Assert.Equal(new[] { owner.GetComponent<Animator>() }, animatorEnds);
        EngineHost.Frames(40);
        Assert.Single(animatorEnds);

        // Two loads are asked for in a row. The first frame brings the result scene, not the start
        // scene. CallFuncLoadEnd runs one frame later, when isLoading turns false.
        bool loadEnd = false;
        SceneManager.getInstance().CallFuncLoadEnd = () => loadEnd = true;
        SceneManager.loadSceneAsync(SceneNames.sResultScene);
        SceneManager.loadSceneAsync(SceneNames.sStartScene);
        Assert.True(SceneManager.isLoading());
        EngineHost.Frame();
        Assert.False(loadEnd);
        Assert.Equal(SceneNames.sResultScene, Application.loadedLevelName);
        EngineHost.Frame();
        Assert.True(loadEnd);
        Assert.False(SceneManager.isLoading());
        SceneManager.loadSceneAdditiveAsync(SceneNames.sStartScene);
        Assert.True(SceneManager.isLoading());
        // owner, an object of the unloaded scene, is gone; == null is how a destroyed Unity object
        // compares. The manager object survives the loads.
        Assert.True(owner == null);
        Assert.True(SceneManager.getInstance() != null);
    }

    [Fact]
    public void ButtonClick_GrowsThenShrinksInOrder_ThenCallsBack()
    {
        // The scale rises every frame up to a peak of 1.49 to 1.5 at the eighth or ninth frame,
        // then falls. The callback comes only after 16 frames, with the button as the action's
        // target, the scale back to one and no action left on the button.
        ResetGame();
        var button = new GameObject("UIButtonUp");
        ActionS done = null;
        GameGlobleFunc.runButtonClickAction(button, action => done = action);

        var scales = new List<float>();
        for (int i = 0; i < 13; i++)
        {
            EngineHost.Frame();
            scales.Add(button.transform.localScale.x);
        }
        Assert.Null(done);
        int peak = scales.IndexOf(Mathf.Max(scales.ToArray()));
        Assert.InRange(scales[peak], 1.49f, 1.5f);
        Assert.InRange(peak, 7, 8);
        for (int i = 1; i < scales.Count; i++)
        {
            Assert.True(i <= peak ? scales[i] > scales[i - 1] : scales[i] < scales[i - 1]);
        }
        EngineHost.Frames(3);
        Assert.NotNull(done);
        Assert.Same(button, done.Target);
        Near(Vector3.one, button.transform.localScale);
        Assert.False(ActionS.hasAction(button));
    }

    [Fact]
    public void GameEnd_ShowsSceneChange_LoadsResultInTheMiddle_EffectRemovesItselfAtTheEnd()
    {
        // With the default system language, the change effect shows logo_2 rather than logo_2_eng.
        // GameScene1 is added but disabled.
        ResetGame();
        SceneKit.SceneChangeEffect();
        var sceneObject = new GameObject("GameScene");
        sceneObject.AddComponent<GameScene1>().enabled = false;
        var player = new GameObject("Man");
        player.AddComponent<GameEndEvent>();

        // The end animation's event.
        player.SendMessage("OnGame1End");
        SceneChangeEvent change = Object.FindObjectOfType<SceneChangeEvent>();
        Assert.True(change.transform.Find("Quad/logo_2").gameObject.activeSelf);
        Assert.False(change.transform.Find("Quad/logo_2_eng").gameObject.activeSelf);

        // The effect's own events: the middle one while the screen is covered, then the end.
        change.SendMessage("onChangeMiddle");
        EngineHost.Frame();
        // The middle event has loaded the result scene and destroyed the game scene object. The
        // effect object survives until its own end event.
        Assert.Equal(SceneNames.sResultScene, Application.loadedLevelName);
        Assert.True(sceneObject == null);
        Assert.True(change != null);
        change.SendMessage("onChangeEnd");
        EngineHost.Frame();
        Assert.True(change == null);
    }

    [Fact]
    public void SequeueAnimator_PlaysItsAnimatorsOneAfterAnother()
    {
        // Both animators start at time 0, but the second stays at 0 until the first ends,
        // somewhere between frames 30 and 50. The second then plays and has ended by frame 90, and
        // each end is reported once.
        ResetGame();
        var first = new GameObject("Title").AddComponent<Animator>();
        var second = new GameObject("Buttons").AddComponent<Animator>();
        first.Play("Show", 0, 0);
        second.Play("Show", 0, 0);
        var sequeue = new GameObject("PanelMain").AddComponent<SequeueAnimator>();
        sequeue.ListAnimator.Add(first);
        sequeue.ListAnimator.Add(second);
        var ends = new List<Animator>();
        sequeue._callfuncAnimatorEnd = animator => ends.Add(animator);

        EngineHost.Frames(30);
        Assert.Empty(ends);
        Assert.Equal(0f, second.GetCurrentAnimatorStateInfo(0).normalizedTime);
        EngineHost.Frames(20);
        Assert.Equal(new[] { first }, ends);
        Assert.True(second.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f);
        EngineHost.Frames(40);
        Assert.Equal(new[] { first, second }, ends);
        EngineHost.Frames(10);
        Assert.Equal(2, ends.Count);
    }

    [Fact]
    public void SmoothFollow_SettlesBehindTheTargetAndLooksAtIt()
    {
        // The ball at (10, 0, 5) with yaw 90 faces +x, so 4 behind it and 2 up is (6, 2, 5). After
        // 800 frames (20 s) the damped follow is within 0.05 of that. Disabling the component does
        // not move the camera by itself.
        ResetGame();
        var ball = new GameObject("ball");
        ball.transform.position = new Vector3(10, 0, 5);
        ball.transform.eulerAngles = new Vector3(0, 90, 0);
        var camera = new GameObject("Main Camera");
        var follow = camera.AddComponent<SmoothFollowS>();
        follow.target = ball.transform;
        follow.distance = 4;
        follow.height = 2;
        follow.distanceDamping = 5;
        follow.rotationDamping = 5;
        follow.heightDamping = 5;

        EngineHost.Frames(800);
        Vector3 position = camera.transform.position;
        Near(new Vector3(6, 2, 5), position, 0.05f);
        Assert.True(Vector3.Angle(camera.transform.forward, ball.transform.position - position) < 1f);
        follow.enabled = false;
        Near(position, camera.transform.position);
    }

    [Fact]
    public void Geometry_SideDistanceRotation_AndParticleEffectsRemovedWhenPlayed()
    {
        ResetGame();
        // Only the last two arguments change between these three calls: (1, 0) and (-1, 0) give
        // opposite signs, and (0, 5) gives exactly 0.
        Assert.True(GameGlobleFunc.PointToSideOfLine(0, 0, 0, 1, 1, 0) < 0);
        Assert.True(GameGlobleFunc.PointToSideOfLine(0, 0, 0, 1, -1, 0) > 0);
        Assert.Equal(0f, GameGlobleFunc.PointToSideOfLine(0, 0, 0, 1, 0, 5));
        // The result 3 matches the point (1, 3) measured to the line y = 0 through (0, 0) and (2,
        // 0).
        Assert.Equal(3f, GameGlobleFunc.getDistancePointToLine(0, 0, 2, 0, 1, 3), 4);
        // The offset (1, 0) from the centre (1, 1) becomes (0, -1), a clockwise quarter turn in x
        // and y, so the result is (1, 0).
        Vector2 turned = GameGlobleFunc.rotateByPoint(new Vector2(2, 1), new Vector2(1, 1), 90);
        Near(new Vector2(1, 0), turned);
        // The offset (1, 5, 0) becomes (0, 5, -1), the same turn Unity's Quaternion.AngleAxis(90,
        // Vector3.up) gives. With the axis (1, 1, 0), which is not of unit length, the point comes
        // back unchanged.
        Vector3 turned3 = GameGlobleFunc.rotateByPoint(new Vector3(2, 5, 0), new Vector3(1, 0, 0), Vector3.up, 90);
        Near(new Vector3(1, 5, -1), turned3);
        Vector3 point = new Vector3(2, 5, 0);
        Assert.Equal(point, GameGlobleFunc.rotateByPoint(point, Vector3.zero, new Vector3(1, 1, 0), 90));

        var hit = new GameObject("HitEffect");
        var burst = Child(hit, "Burst").AddComponent<ParticleSystem>();
        burst.loop = false;
        burst.startDelay = 0.5f;
        burst.duration = 2;
        burst.startLifetime = 1;
        Child(hit, "Glow").AddComponent<ParticleSystem>().enableEmission = false;
        var loopEffect = new GameObject("Fire");
        loopEffect.AddComponent<ParticleSystem>();
        // 2.5 is the burst's start delay of 0.5 plus its duration of 2. Its lifetime of 1 is not
        // added, and the glow, with emission off, does not raise the total. The fire is not under
        // hit, so it is not counted.
        Assert.Equal(2.5f, GameGlobleFunc.getParticleSystemDuration(hit.transform));

        GameGlobleFunc.autoRemoveParticleSystem(SceneManager.getInstance(), hit);
        GameGlobleFunc.autoRemoveParticleSystem(SceneManager.getInstance(), loopEffect);
        // The effect is removed between frame 96 and frame 104 (2.4 s and 2.6 s), around its 2.5 s
        // duration. The fire, left at its default settings, is still there 200 frames later.
        EngineHost.Frames(96);
        Assert.True(hit != null);
        EngineHost.Frames(8);
        Assert.True(hit == null);
        EngineHost.Frames(200);
        Assert.True(loopEffect != null);
    }

    [Fact]
    public void Mode2Grid_LightsRunAlongTheirLinesAndStartOver()
    {
        ResetGame();
        var ground = new GameObject("Terrain");
        ground.AddComponent<BoxCollider>();
        // The ground's collider sits at y = -1 and carries the click tag; the grid's lights show
        // up at that height.
        ground.tag = PlayBandMouse.TagClick;
        ground.transform.position = new Vector3(0, -1, 0);
        // A prefab, kept out of the scene as the engine keeps assets.
        var light = new GameObject("LineLight");
        EngineHost.RegisterResource("prefab/LineLight", light);
        var grid = new GameObject("Grid").AddComponent<Mode2Grid>();
        grid.ListPoints = new GameObject("ListPoints");
        grid.LineMaterial = new Material();
        grid.LineLightPrefab = light;
        grid.LineLightSpeed = 2;
        // One frame runs before the grid is built, so the grid has had its first frame by then.
        EngineHost.Frame();

        // A 1 x 1 grid: two lines across, two along; each light runs its line in 1 / 2 s.
        grid.createGrid(1, 1, Vector3.right, Vector3.forward);
        var lights = new List<Transform>();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).name.StartsWith("LineLight"))
            {
                lights.Add(grid.transform.GetChild(i));
            }
        }
        // Only children whose names start with LineLight count as lights: four of them, one per
        // line. The first starts at (0.5, -1, 0).
        Assert.Equal(4, lights.Count);
        Near(new Vector3(0.5f, -1, 0), lights[0].position);

        // At speed 2 a light covers 0.05 a frame, so after 10 frames the first has gone from x 0.5
        // to the line's end at 0. Fifteen frames later, 0.75 further on, it is at 0.25, which fits
        // a restart from x 1 running back toward 0.
        EngineHost.Frames(10);
        Near(new Vector3(0, -1, 0), lights[0].position, 0.02f);
        Near(new Vector3(0.5f, -1, 0.5f), lights[3].position, 0.02f);
        EngineHost.Frames(15);
        Near(new Vector3(0.25f, -1, 0), lights[0].position, 0.02f);

        // A line layout with debug drawing: each point gets its debug line.
        var errors = SceneKit.Errors();
        grid.OpenDebugDraw = true;
        grid.createLine(2, Vector3.forward, 0.5f);
        EngineHost.Frame();
        Assert.Empty(errors);
    }

    [Fact]
    public void CalibrationWarning_ShowsEachOfItsSpritesAtItsOwnSize()
    {
        // Forty random picks show both sprites. After each pick the size equals the sprite's pixel
        // rect, because the UI's SetNativeSize here copies that size unscaled.
        ResetGame();
        var warning = new GameObject("SpriteWarning").AddComponent<CalibrationWarningUI>();
        warning.ListWarning = new[]
        {
            Sprite.Create(new Texture2D(100, 50), new Rect(0, 0, 100, 50), new Vector2(0.5f, 0.5f)),
            Sprite.Create(new Texture2D(200, 80), new Rect(0, 0, 200, 80), new Vector2(0.5f, 0.5f)),
        };
        Image image = warning.GetComponent<Image>();
        var shown = new HashSet<Sprite>();
        for (int i = 0; i < 40; i++)
        {
            warning.RandomImage();
            Assert.Contains(image.sprite, warning.ListWarning);
            Assert.Equal(image.sprite.rect.size, image.rectTransform.sizeDelta);
            shown.Add(image.sprite);
        }
        Assert.Equal(2, shown.Count);
    }

    [Fact]
    public void WaterTile_HandsEachRenderToTheWaterOfItsParent()
    {
        // When sent OnWillRenderObject, the tile passes its own transform and Camera.current to
        // both water components on its parent.
        ResetGame();
        var water = new GameObject("Lake");
        var reflection = water.AddComponent<PlanarReflection>();
        var waterBase = water.AddComponent<WaterBase>();
        var tile = Child(water, "Tile");
        tile.AddComponent<WaterTile>();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        EngineHost.Frame();

        // The engine's call just before it draws the tile.
        Camera.current = camera;
        tile.SendMessage("OnWillRenderObject");
        Assert.Same(tile.transform, reflection.renderedTile);
        Assert.Same(camera, reflection.renderingCamera);
        Assert.Same(tile.transform, waterBase.renderedTile);
        Assert.Same(camera, waterBase.renderingCamera);
    }

    [Fact]
    public void EnglishSystem_MovesTheObjectsAScenesRegistered_Once_AndShowsTheEnglishLogo()
    {
        // With English as the system language, the start scene's first frame moves SpriteTitle
        // under PanelLogo from y 100 to 250. A second language change leaves it there, and the
        // scene change then shows logo_2_eng instead of logo_2.
        ResetGame();
        Application.systemLanguage = SystemLanguage.English;
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<SmoothFollowS>();
        new GameObject("CenterPoint");
        var title = Child(new GameObject("PanelLogo"), "SpriteTitle");
        title.transform.localPosition = new Vector3(0, 100, 0);
        new GameObject("StartScene").AddComponent<StartScene>();

        EngineHost.Frame();
        Near(new Vector3(0, 250, 0), title.transform.localPosition);
        // The next scene changes the language again: what was moved stays.
        LanguageManager.autoChangeLanguage();
        Near(new Vector3(0, 250, 0), title.transform.localPosition);

        SceneKit.SceneChangeEffect();
        GameGlobleFunc.showSceneChangeAction(null);
        SceneChangeEvent change = Object.FindObjectOfType<SceneChangeEvent>();
        Assert.False(change.transform.Find("Quad/logo_2").gameObject.activeSelf);
        Assert.True(change.transform.Find("Quad/logo_2_eng").gameObject.activeSelf);
    }

    [Fact]
    public void Actions_StopByNameStopsOnlyThatOne_FrameFuncSeesTheProgress()
    {
        ResetGame();
        var player = new GameObject("Man");
        // Named after it runs, as the select scene does.
        Repeat spin = Repeat.createRepeatForver(RotateBy.create(new Vector3(0, 360, 0), 4));
        spin.runAction(player);
        spin.ActionName = "selectAction";
        MoveTo move = MoveTo.create(new Vector3(0, 0, 10), 1);
        var progress = new List<float>();
        move.onFrameFunc = percent => progress.Add(percent);
        bool moved = false;
        move.onCompleteFunc = action => moved = true;
        move.runAction(player);

        // 20 frames are 0.5 s: an eighth of the 4 s spin, so 45°, and half of the 1 s move, so z
        // is 5. Stopping by name ends only the spin, so the move still counts as an action.
        // Twenty-two frames later the move has reached 10 and called back while the spin still
        // reads 45. The first progress value is one frame, 0.025, of the 1 s move.
        EngineHost.Frames(20);
        Assert.Equal(45f, player.transform.localEulerAngles.y, 2);
        Assert.Equal(5f, player.transform.position.z, 3);
        ActionS.stopActionByName(player, "selectAction");
        Assert.Null(ActionS.findAction(player, "selectAction"));
        Assert.True(ActionS.hasAction(player));
        EngineHost.Frames(22);
        Assert.Equal(45f, player.transform.localEulerAngles.y, 2);
        Assert.Equal(10f, player.transform.position.z, 3);
        Assert.True(moved);
        Assert.False(ActionS.hasAction(player));
        Assert.Equal(0.025f, progress[0], 4);
        Assert.Equal(1f, progress[progress.Count - 1]);
        for (int i = 1; i < progress.Count; i++)
        {
            Assert.True(progress[i] > progress[i - 1]);
        }

        // The power bar: a delay whose frame callback stops it at the shot's power.
        var bar = new GameObject("SpritePower");
        DelayTime fill = DelayTime.create(1);
        float shown = 0;
        bool filled = false;
        fill.onFrameFunc = percent =>
        {
            if (0.3f <= percent) ActionS.stopAction(bar);
            else shown = percent;
        };
        fill.onCompleteFunc = action => filled = true;
        // The frame callback stops the 1 s delay at the first frame whose progress reaches 0.3, so
        // the last value kept lies just below it. Stopping the delay skips onCompleteFunc.
        fill.runAction(bar);
        EngineHost.Frames(60);
        Assert.InRange(shown, 0.27f, 0.3f);
        Assert.False(filled);
    }

    [Fact]
    public void SwapMove_TurnsTheCarouselBothWays_SelectsAtOnce_CallsBackAtTheEnd()
    {
        // The players stand at x -2, 0 and 2, with the middle one selected. doAction(true) selects
        // the next player at once. After 10 frames player 2 is halfway from 2 to 0, and at the end
        // every player has moved one place left, the leftmost wrapping round to 2. Two
        // doAction(false) calls in a row move everyone two places right, select player 0 and end
        // with a single callback.
        ResetGame();
        var carousel = new GameObject("Players").AddComponent<SwapMoveAction>();
        var players = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            players[i] = new GameObject("Player" + i);
            players[i].transform.position = new Vector3(2 * i - 2, 0, 0);
            carousel.ListObjects.Add(players[i]);
        }
        carousel.SelectIndex = 1;
        int ends = 0;
        carousel.OnMoveEndCallBack = () => ends++;
        Assert.Same(players[1], carousel.CurrentSelect.selectObject);

        carousel.doAction(true);
        Assert.Same(players[2], carousel.CurrentSelect.selectObject);
        EngineHost.Frames(10);
        Assert.Equal(0, ends);
        Assert.Equal(1f, players[2].transform.position.x, 3);
        EngineHost.Frames(12);
        Assert.Equal(1, ends);
        Near(new Vector3(2, 0, 0), players[0].transform.position);
        Near(new Vector3(-2, 0, 0), players[1].transform.position);
        Near(new Vector3(0, 0, 0), players[2].transform.position);

        carousel.doAction(false);
        carousel.doAction(false);
        Assert.Same(players[0], carousel.CurrentSelect.selectObject);
        EngineHost.Frames(22);
        Assert.Equal(2, ends);
        Near(new Vector3(0, 0, 0), players[0].transform.position);
        Near(new Vector3(2, 0, 0), players[1].transform.position);
        Near(new Vector3(-2, 0, 0), players[2].transform.position);
    }

    [Fact]
    public void AnimatorRecord_StartsOnlyNewStates_HoldsAndScrubs_CallsBackAtTheEnd()
    {
        // "Idle" started with true keeps playing: setPlayPercent(0.9) does not move it, and after
        // 10 frames (0.25 s) it is at 0.25. "Prepare" started with false is held at the percent
        // set, 0.4, through 10 frames. RecordFrame returns true only when the named state is new.
        // The Swing callback fires once, between frames 30 and 42.
        ResetGame();
        var player = new GameObject("Man");
        var animator = player.AddComponent<Animator>();
        var record = player.AddComponent<AnimatorRecord>();
        EngineHost.Frame();

        Assert.True(record.RecordFrame("Idle", 0, true));
        EngineHost.Frames(10);
        Assert.False(record.RecordFrame("Idle", 0, true));
        record.setPlayPercent(0.9f);
        Assert.Equal(0.25f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);

        Assert.True(record.RecordFrame("Prepare", 0, false));
        record.setPlayPercent(0.4f);
        EngineHost.Frames(10);
        Assert.False(record.RecordFrame("Prepare", 0, false));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Prepare"));
        Assert.Equal(0.4f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);

        int ends = 0;
        record.setAnimationCallBack("Swing", () => ends++);
        Assert.True(record.RecordFrame("Swing", 0, true));
        EngineHost.Frames(30);
        Assert.Equal(0, ends);
        EngineHost.Frames(12);
        Assert.Equal(1, ends);
        EngineHost.Frames(40);
        Assert.Equal(1, ends);
    }
}
