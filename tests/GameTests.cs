/*
 * Drives the whole game through Play.Game sessions made of scripted waits, taps, drags and key
 * presses. After each step it checks the global GameState, objects in the scene and the log lines
 * the session printed. Shared helpers build a session that is already playing and read two signals
 * the tests lean on: whether the main camera passes touches to the scene, and the alpha of the
 * glow material. State reads the static GameManager instance, not the session. Timings depend on
 * waits adding up, for example two seconds on the title before the tap and fourteen seconds of
 * introduction after it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The five children; each name is used as an object path, and each object is expected to carry
    /// a Character and a Head/EyesNormal child.
    /// </summary>
    static readonly string[] Kids = { "Neil", "Mia", "Gus", "Coco", "Matt" };

    static GameState State
    {
        get { return GameManager.instance.gameState; }
    }

    /// <summary>
    /// Returns a session already in GameState.Playing. It spends two seconds on the title, taps
    /// PlayButton, then waits fourteen seconds, which covers the one plus thirteen seconds the
    /// introduction takes in the first-play test. Options go straight to Play.Game.
    /// </summary>
    static Session Playing(params string[] options)
    {
        return Play.Game(options).Run("wait 2", "tap PlayButton", "wait 14");
    }

    /// <summary>
    /// Scene touch counts as on when the main camera's Physics2DRaycaster is enabled, since that
    /// component is what sends pointer events to 2D colliders; the tests expect it on only in
    /// Playing.
    /// </summary>
    static bool TouchOn(Session game)
    {
        return game.Get<Physics2DRaycaster>("MainCamera").enabled;
    }

    /// <summary>
    /// Reads through sharedMaterial, which in Unity does not create a per-renderer material copy
    /// the way .material would.
    /// </summary>
    static float GlowAlpha(Session game)
    {
        return game.Get<MeshRenderer>("Glow").sharedMaterial.GetColor("_TintColor").a;
    }

    [Fact]
    public void LaunchLiftsTheCurtainAnimatesTheTitlePlaysThreeTracksAndDrivesCars()
    {
        // At half a second the curtain is still up, the play button is fully transparent and every
        // child already shows its normal eyes.
        Session game = Play.Game().Run("wait 0.5");
        Assert.True(game.Shown("CalviLioCurtain"));
        Assert.Equal(0f, game.Get<Image>("PlayButton").color.a);
        Assert.True(game.Printed("[sound] Music1"));
        Assert.All(Kids, k => Assert.True(game.Find(k + "Head/EyesNormal").activeSelf));
        // Exactly one of Car1 to Car4 must be active, or Single throws; its x is sampled so a
        // later check can prove it moved.
        Transform car = Enumerable.Range(1, 4).Select(i => game.Find("Car" + i).transform).Single(c => c.gameObject.activeSelf);
        float carX = car.position.x;
        // By two seconds in total the curtain is gone, the title state is set, and both the
        // Daycare scale and the play button's alpha have reached 1.
        game.Run("wait 1.5");
        Assert.False(game.Shown("CalviLioCurtain"));
        Assert.Equal(GameState.GameTitle, State);
        Assert.Equal(1f, game.Find("Daycare").transform.localScale.x, 3);
        Assert.Equal(1f, game.Get<Image>("PlayButton").color.a, 3);
        game.Run("wait 8");
        Assert.NotEqual(carX, car.position.x);
        // Music2 must have started by 30 seconds in (0.5 + 1.5 + 8 + 20), and Music3 by 50
        // seconds.
        game.Run("wait 20");
        Assert.True(game.Printed("[sound] Music2"));
        game.Run("wait 20");
        Assert.True(game.Printed("[sound] Music3"));
    }

    [Fact]
    public void FirstPlayRunsTheIntroductionAndLaterPlaysGoStraightIntoTheGame()
    {
        // One second after the first tap the game is in the introduction: the intro bar shows
        // instead of the title, scene touch is off and the private carsPaused flag holds the cars.
        Session game = Play.Game().Run("wait 2", "tap PlayButton", "wait 1");
        EnvironmentController cars = game.Get<EnvironmentController>("Environment");
        Assert.Equal(GameState.Intro, State);
        Assert.True(game.Shown("TopIntroBar") && !game.Shown("GameTitle") && !TouchOn(game));
        Assert.True((bool)SceneKit.Get(cars, "carsPaused"));
        // After 1 + 13 seconds play has begun. The sorted room numbers put two children in room 0,
        // two in room 1 and one in room 2, and each child is listed in its room's RoomCharacters.
        game.Run("wait 13");
        Assert.Equal(GameState.Playing, State);
        Assert.True(TouchOn(game) && !game.Shown("TopIntroBar"));
        Assert.Equal(new[] { 0, 0, 1, 1, 2 }, Kids.Select(k => game.Get<Character>(k).ActualRoomNumber).OrderBy(r => r));
        Assert.All(Kids, k => Assert.Contains(game.Get<Character>(k), SceneController.instance.GetRoom(game.Get<Character>(k).ActualRoomNumber).RoomCharacters));
        Assert.Null(game.Find("FakePlayGroundView"));
        Assert.Equal(0f, game.Find("CharacterSelectionDock/BottomAnchor/Dock").transform.localPosition.y, 2);
        // The cars resume only after the introduction ends, so two seconds later carsPaused is
        // false and the bus has reached x 28.
        game.Run("wait 2");
        Assert.False((bool)SceneKit.Get(cars, "carsPaused"));
        Assert.Equal(28f, game.Find("Bus").transform.localPosition.x, 2);
        game.Run("tap DockButton", "wait 1");
        Assert.True(game.Get<CharacterSelectionDockSlider>("DockButton").dockOpened);

        // The back key leads from play to the title. A second PlayButton tap then reaches Playing
        // within half a second with no intro bar, so the introduction runs only on the first play.
        game.Run("key back", "wait 1");
        Assert.Equal(GameState.GameTitle, State);
        Assert.True(game.Shown("GameTitle") && !TouchOn(game));
        game.Run("tap PlayButton", "wait 0.5");
        Assert.Equal(GameState.Playing, State);
        Assert.True(TouchOn(game) && !game.Shown("TopIntroBar") && !game.Shown("GameTitle"));
    }

    [Fact]
    public void BackKeyGoesToTheTitleAsksBeforeQuittingAndClosesAnOpenPopup()
    {
        // From Playing the first back press only returns to the title; the next one opens the
        // leave question in the info window.
        Session game = Playing().Run("key back");
        Assert.Equal(GameState.GameTitle, State);
        InfoWindow question = UIController.instance.infoTextWindow;
        game.Run("key back", "wait 0.5");
        Assert.True(question.gameObject.activeInHierarchy);
        Assert.Equal("Do you want to leave the game?", question.infoLabel.text);
        // A third back press closes the open question instead of quitting.
        game.Run("key back", "wait 0.5");
        Assert.False(question.gameObject.activeInHierarchy);
        // Counting lines from here lets Single prove the neutral button plays the close sound
        // exactly once while the session keeps running.
        int before = game.Lines.Count;
        game.Run("key back", "wait 0.5", "tap " + Session.PathOf(question.neutralButton), "wait 0.5");
        Assert.False(question.gameObject.activeInHierarchy);
        Assert.Single(game.Lines.Skip(before), l => l == "[sound] CloseWindowClip");
        Assert.True(game.Get<BlurOptimized>("MainCamera").enabled);
        Assert.False(game.Ended);
        // Only the positive button quits: the log gets [quit] and the session ends.
        game.Run("key back", "wait 0.5", "tap " + Session.PathOf(question.positiveButton));
        Assert.True(game.Printed("[quit]") && game.Ended);
    }

    [Fact]
    public void AnOpenPopupTakesTheTouchMeantForThePlayButtonUnderIt()
    {
        // The parental gate opened from the title is still on screen when PlayButton is tapped, so
        // the tap is logged as covered by UI and the state stays on the title.
        Session game = Play.Game().Run("wait 3", "tap ParentalControlButton", "wait 0.5", "tap PlayButton", "wait 1");
        Assert.Equal(GameState.GameTitle, State);
        Assert.Contains(game.Lines, l => l.StartsWith("[touch] GameUI/GameTitle/PlayButtonGroup/PlayButton is covered by UI/"));
    }

    [Fact]
    public void AChildInAnotherRoomIsOffTheScreenAndOutOfReach()
    {
        // Two right arrows take the camera away from room 0, so the first child listed there is
        // out of view; dragging it finds nothing at its collider and leaves it in place.
        Session game = Playing().Run("tap ArrowRight", "wait 1.1", "tap ArrowRight", "wait 1.1");
        Character away = SceneController.instance.GetRoom(0).RoomCharacters[0];
        Vector3 at = away.transform.position;
        game.Run("drag " + away.name + "/TouchCollider Rooms/Kitchen");
        Assert.Contains("[touch] nothing at " + Session.PathOf(away.transform) + "/TouchCollider", game.Lines);
        Assert.Equal(at, away.transform.position);
    }

    [Fact]
    public void DecorationsMoveByThemselvesAndTitleButtonsSquashBeforeActing()
    {
        // Within 0.3 s the cloud, the arrow and the title background's UV offset must all change;
        // the cloud tilts while its face keeps an identity rotation.
        Session game = Play.Game().Run("wait 2");
        Transform cloud = game.Find("Cloud1").transform, arrow = game.Find("Arrow").transform;
        Vector3 cloudAt = cloud.localPosition, arrowAt = arrow.localPosition;
        float uv = game.Get<RawImage>("TitleBackground").uvRect.x;
        game.Run("wait 0.3");
        Assert.NotEqual(cloudAt, cloud.localPosition);
        Assert.NotEqual(arrowAt.x, arrow.localPosition.x);
        Assert.True(game.Get<RawImage>("TitleBackground").uvRect.x > uv);
        Assert.NotEqual(0f, cloud.rotation.z);
        Assert.Equal(Quaternion.identity, game.Find("Cloud1/CloudFace").transform.rotation);
        // A FloatMovement added at run time to an object tilted 30 degrees keeps that tilt, so the
        // movement must not reset rotation.
        GameObject tilted = new GameObject("Tilted");
        tilted.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
        tilted.AddComponent<FloatMovement>();
        game.Run("wait 0.1");
        Assert.Equal(30f, tilted.transform.eulerAngles.z, 2);
        Assert.Null(game.Find("DestroyOnAndroid"));

        // Right after the tap the button is squashed (x below 0.9, y above 1.1) and the state has
        // not changed yet. 0.3 s later the scale is back to 1 and the introduction has started.
        game.Run("tap PlayButton");
        Transform play = game.Find("PlayButton").transform;
        Assert.True(play.localScale.x < 0.9f && play.localScale.y > 1.1f);
        Assert.Equal(GameState.GameTitle, State);
        game.Run("wait 0.3");
        Assert.Equal(1f, play.localScale.x, 3);
        Assert.Equal(GameState.Intro, State);

        // DestroyOnAndroid is gone under the default options but still shown when the platform
        // option names IPhonePlayer.
        Assert.True(Play.Game("--platform", "IPhonePlayer").Run("wait 2").Shown("DestroyOnAndroid"));
    }

    [Fact]
    public void ArrowsSlideTheCameraBetweenRoomsWithinZeroToSeven()
    {
        Session game = Playing();
        RoomController yard = game.Get<RoomController>("Rooms/Frontyard"), playground = game.Get<RoomController>("Rooms/Playground");
        // In room 0 the left arrow changes nothing.
        game.Run("tap ArrowLeft", "wait 1");
        Assert.Equal(0f, Camera.main.transform.localPosition.x);
        // Half a second into the slide the state is Paused, touch is off, both rooms' views are
        // active, and the time spent in room 0 has been logged.
        game.Run("tap ArrowRight", "wait 0.5");
        Assert.Equal(GameState.Paused, State);
        Assert.False(TouchOn(game));
        Assert.True(playground.RoomView.gameObject.activeSelf && yard.RoomView.gameObject.activeSelf);
        Assert.Contains(game.Lines, l => l.StartsWith("[log] Analytics: TimeSpentInRoom") && l.Contains("RoomNumber: 0"));
        // After 1.1 s the slide is done: the game is Playing again, the camera is at x 9.5 and the
        // old view is hidden. Half a second later room 0's first audio source has faded to 0 and
        // room 1's to 1.
        game.Run("wait 0.6");
        Assert.Equal(GameState.Playing, State);
        Assert.Equal(9.5f, Camera.main.transform.localPosition.x, 3);
        Assert.False(yard.RoomView.gameObject.activeSelf);
        game.Run("wait 0.5");
        Assert.Equal(0f, yard.RoomAudioSources[0].volume);
        Assert.Equal(1f, playground.RoomAudioSources[0].volume);
        Assert.Equal(0.8f, RenderSettings.ambientLight.r, 3);
        Assert.Equal(0.12f, GlowAlpha(game), 3);
        // Seven more right taps from room 1 would reach 8, but the camera stops at room 7, at 7 ×
        // 9.5 = 66.5, where the full-version view shows.
        for (int i = 0; i < 7; i++)
        {
            game.Run("tap ArrowRight", "wait 1.1");
        }
        Assert.Equal(66.5f, Camera.main.transform.localPosition.x, 3);
        Assert.True(game.Shown("Rooms/FullVersion/RoomView"));
    }

    [Fact]
    public void GameStateSwitchesTouchAndTitle()
    {
        Session game = Playing();
        GameTitleController title = game.Get<GameTitleController>("GameTitle");
        // GameTitle appears twice and Intro comes last, so each flag must switch back off as well
        // as on.
        foreach (GameState state in new[] { GameState.GameTitle, GameState.Playing, GameState.Paused, GameState.GameTitle, GameState.Intro })
        {
            GameManager.instance.SetGameState(state);
            game.Run("wait 0.5");
            Assert.Equal(state == GameState.Playing, TouchOn(game));
            Assert.Equal(state == GameState.GameTitle, title.gameObject.activeSelf);
        }
    }

    [Fact]
    public void PopupsStackAndTheBlurLastsUntilTheLastCloses()
    {
        Session game = Playing();
        UIController ui = UIController.instance;
        BlurOptimized blur = game.Get<BlurOptimized>("MainCamera");
        PopupUIManagerWindowBase first = ui.infoTextWindow, second = ui.rateThisApp;
        Assert.False(blur.enabled);
        // Showing a second popup hides the first and makes the second the actualPopup; the blur
        // and background stay on while either is open.
        first.Show();
        second.Show();
        game.Run("wait 0.5");
        Assert.Same(second, ui.actualPopup);
        Assert.False(first.gameObject.activeSelf);
        Assert.True(blur.enabled && ui.background.gameObject.activeSelf);
        // Closing the top popup brings back the one under it. Only when the last one closes do
        // actualPopup, the blur and the background clear.
        second.Close();
        game.Run("wait 0.5");
        Assert.Same(first, ui.actualPopup);
        Assert.True(first.gameObject.activeSelf && blur.enabled);
        first.Close();
        game.Run("wait 0.5");
        Assert.Null(ui.actualPopup);
        Assert.False(blur.enabled || ui.background.gameObject.activeSelf);
    }

    [Fact]
    public void RoomsStayWithinBoundsAndOnlyRoomsOneTwoAndFourGlow()
    {
        Session game = Playing();
        SceneController rooms = SceneController.instance;
        // Every room as dark as the darkest: only rooms 1, 2 and 4 show it by the glow.
        foreach (RoomController room in rooms.RoomList)
        {
            room.RoomLightIntensity = 0.5f;
        }
        // A step left from room 0 stays at 0.
        rooms.ChangeRoom(-1);
        Assert.Equal(0, rooms.GetActualRoomNumber());
        // Each step waits 1.1 s, longer than the slide, before the room number and glow are read.
        for (int n = 1; n <= 7; n++)
        {
            rooms.ChangeRoom(1);
            game.Run("wait 1.1");
            Assert.Equal(n, rooms.GetActualRoomNumber());
            Assert.Equal(n == 1 || n == 2 || n == 4, GlowAlpha(game) > 0.01f);
        }
        // A step right from room 7 is refused: the room and the camera's x of 66.5 stay as they
        // are.
        rooms.ChangeRoom(1);
        game.Run("wait 1.1");
        Assert.Equal(7, rooms.GetActualRoomNumber());
        Assert.Equal(66.5f, Camera.main.transform.localPosition.x, 3);
    }
}
