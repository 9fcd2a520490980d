/*
 * Drives the demo scene with scripted taps and waits, and checks four things: which title and
 * in-game controls show, the info window, that handlers are removed once the scene object is
 * destroyed, and that bad taps and script exceptions are printed while the run carries on. Each
 * test starts its own session and reads state between Run calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DemoTests
{
    class Thrower : MonoBehaviour
    {
        /// <summary>
        /// Throws on every frame, so attaching it to a live object gives a steady stream of script
        /// exceptions.
        /// </summary>
        void Update() { throw new InvalidOperationException("boom"); }
    }

    /// <summary>
    /// Reused after Home to prove the title layout comes back in full.
    /// </summary>
    static void AssertTitleLayout(Session demo)
    {
        Assert.True(demo.Shown("PlayButton"));
        Assert.True(demo.Shown("ParentalControlButton"));
        Assert.False(demo.Shown("HomeButton"));
        Assert.False(demo.Shown("SceneTest/Output"));
        Assert.False(demo.Shown("ButtonsGroup"));
    }

    [Fact]
    public void OpensOnTheTitleAndLiftsTheCurtain()
    {
        Session demo = Play.Demo().Run("wait 0.5");
        AssertTitleLayout(demo);
        Assert.Equal("Is Full Version : False", demo.Get<Text>("OutputText").text);
        Assert.True(demo.Shown("CalviLioCurtain"));
        // The curtain is still up at 0.5 s and gone by 2.5 s.
        demo.Run("wait 2");
        Assert.False(demo.Shown("CalviLioCurtain"));
    }

    [Fact]
    public void PlayAndHomeSwitchTheLayout()
    {
        Session demo = Play.Demo().Run("wait 2", "tap PlayButton");
        Assert.False(demo.Shown("PlayButton"));
        Assert.True(demo.Shown("HomeButton"));
        Assert.True(demo.Shown("SceneTest/Output"));
        Assert.True(demo.Shown("ButtonsGroup"));
        demo.Run("tap HomeButton");
        AssertTitleLayout(demo);
        UnityEngine.Object.Destroy(demo.Find("SceneTest"));
        // Unity destroys objects at the end of the frame, so this wait lets the destroy run before
        // the game manager's handler list is read.
        demo.Run("wait 0.1");
        Delegate handlers = (Delegate)SceneKit.Get(GameManager.instance, "gameStateChanged");
        Assert.DoesNotContain(handlers.GetInvocationList(), h => h.Target is SceneTest);
    }

    [Fact]
    public void InfoButtonShowsTheInfoWindowUntilOk()
    {
        Session demo = Play.Demo().Run("wait 2", "tap PlayButton", "tap InfoButton", "wait 0.5");
        InfoWindow info = demo.Get<InfoWindow>("InfoWindow");
        Assert.True(info.gameObject.activeInHierarchy);
        Assert.Equal("Info Window", info.titleLabel.text);
        Assert.Equal("Info Text", info.infoLabel.text);
        Assert.Equal("OK", info.neutralButtonLabel.text);
        Assert.False(info.positiveButton.gameObject.activeSelf);
        demo.Run("tap " + Session.PathOf(info.neutralButton), "wait 1");
        Assert.False(info.gameObject.activeInHierarchy);
    }

    [Fact]
    public void MistakesAndScriptExceptionsArePrintedAndThePlayerGoesOn()
    {
        Session demo = Play.Demo().Run("wait 2");
        int before = demo.Lines.Count;
        demo.Run("tap NoSuchThing");
        // Slicing from the earlier count checks that the bad target adds exactly one line and
        // nothing else.
        Assert.Equal(new[] { "[touch] nothing at NoSuchThing" }, demo.Lines.GetRange(before, demo.Lines.Count - before));
        // On the title screen the home button is hidden, so this tap also finds nothing.
        demo.Run("tap HomeButton");
        Assert.Contains("[touch] nothing at HomeButton", demo.Lines);

        demo.Find("SceneTest").AddComponent<Thrower>();
        float time = Time.time;
        // With an exception every frame, time must still pass and the play tap must still switch
        // layouts.
        demo.Run("wait 0.1", "tap PlayButton");
        Assert.Contains("[exception] InvalidOperationException: boom", demo.Lines);
        Assert.True(Time.time >= time + 0.1f);
        Assert.True(demo.Shown("HomeButton"));
    }
}
