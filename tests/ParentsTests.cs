/*
 * Exercises the grown-up side of the game: the parental gate, settings, rating, the more-apps and
 * full-screen ads, the popups at launch, purchases, restore and mail. Sessions come from Play.Game
 * or Play.Demo, with options for platform, random seed or prefs file, and reusing one prefs path
 * across two launches checks what survives a restart. Actions behind the gate go through Pass,
 * which reads the gate's private colour and tap count and taps that button that many times.
 * Results are read from logged [url], [sound] and [log] lines and from PlayerPrefs, and private
 * store members are reached by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using ZenraNia;

public class ParentsTests
{
    static ParentalGate Gate => UIController.instance.parentalGate;
    /// <summary>
    /// Lock and Taps are the gate's private selectedColor and originalRemainingTaps, read through
    /// SceneKit.Get; a lock's button is named by its colour plus Button.
    /// </summary>
    static string Lock => (string)SceneKit.Get(Gate, "selectedColor");
    static int Taps => (int)SceneKit.Get(Gate, "originalRemainingTaps");
    /// <summary>
    /// A fresh temp prefs path for each call, so only launches given the same path share saved
    /// settings.
    /// </summary>
    static string Prefs() => Path.Combine(Path.GetTempPath(), "parents-" + Guid.NewGuid().ToString("N") + ".prefs");
    /// <summary>
    /// The last address logged; Substring(6) removes the six-character "[url] " prefix.
    /// </summary>
    static string Url(Session s) => s.Lines.Last(l => l.StartsWith("[url] ")).Substring(6);
    /// <summary>
    /// Every address logged from line index from onward, in order.
    /// </summary>
    static string[] Urls(Session s, int from) => s.Lines.Skip(from).Where(l => l.StartsWith("[url] ")).Select(l => l.Substring(6)).ToArray();
    static string Info(Session s) => s.Get<InfoWindow>("UI/InfoWindow").infoLabel.text;
    static string Title(Session s) => s.Get<Text>("UI/ParentalControlLandscape/TitleLabel").text;
    /// <summary>
    /// Advances the language by one step; the settings test shows three languages cycling back to
    /// English.
    /// </summary>
    static void NextLanguage() => GameManager.instance.languageKit.ToggleLanguage();

    // Waits for the gate to open over what it covers, taps the lock it asks for, as often as it asks, and lets it close.
    static Session Pass(Session s) => s.Run("wait 0.5").Run(Enumerable.Repeat("tap " + Lock + "Button", Taps).Append("wait 1").ToArray());
    /// <summary>
    /// Three seconds on the title, then the settings button opens the gate, which is passed.
    /// </summary>
    static Session Settings(Session s) => Pass(s.Run("wait 3", "tap ParentalControlButton", "wait 0.5"));
    /// <summary>
    /// Which of the three launch popups is showing, or null when none is.
    /// </summary>
    static string StartPopup(Session s) => new[] { "RateThisApp", "MoreAppsPopupLandscape", "FullScreenPopupLandscape" }.FirstOrDefault(p => s.Shown("UI/" + p));

    /// <summary>
    /// Runs buy with StandInStore.WillSell set, and clears the flag in finally so that a failing
    /// assertion inside cannot leave later sessions selling.
    /// </summary>
    static void Selling(Action buy)
    {
        StandInStore.WillSell = true;
        try
        {
            buy();
        }
        finally
        {
            StandInStore.WillSell = false;
        }
    }

    [Fact]
    public void GateAsksForOneLockRunsWhatItGuardsWhenPassedAndNothingWhenClosed()
    {
        // The gate's instructions name the lock colour in lower case and the tap count; one tap
        // fills that button's progress by 1/Taps.
        Session demo = Play.Demo().Run("wait 3", "tap ParentalControlButton");
        string color = Lock;
        Assert.Contains(color.ToLower() + " lock " + Taps + " times", Gate.instructionsLabel.text);
        demo.Run("tap " + color + "Button", "wait 0.5");
        Assert.Equal(1f / Taps, demo.Get<Image>(color + "ButtonProgress").fillAmount, 3);
        // Closing the gate hides it and runs nothing: neither the settings nor the background
        // appear.
        demo.Run("tap UI/ParentalGate/CloseButton", "wait 1");
        Assert.False(demo.Shown("UI/ParentalGate") || demo.Shown("UI/ParentalControlLandscape") || demo.Shown("UI/Background"));

        // Reopened after a language change, the instructions are in Spanish and the progress is
        // back at 0; passing now opens the settings the gate guards.
        NextLanguage();
        demo.Run("tap ParentalControlButton");
        Assert.StartsWith("Pulsa el candado", Gate.instructionsLabel.text);
        Assert.Equal(0f, demo.Get<Image>(color + "ButtonProgress").fillAmount);
        Pass(demo);
        Assert.False(demo.Shown("UI/ParentalGate"));
        Assert.True(demo.Shown("UI/ParentalControlLandscape"));
    }

    [Fact]
    public void SettingsSwitchesPersistLanguageCyclesAndButtonsOpenTheirAddresses()
    {
        string prefs = Prefs();
        // Both knobs sit at −25 once their switches are turned off.
        Session game = Settings(Play.Game("--prefs", prefs)).Run("tap SoundButton", "tap MusicButton", "wait 0.5");
        Assert.Equal(-25f, game.Find("SoundPreferenceKnob").transform.localPosition.x, 2);
        Assert.Equal(-25f, game.Find("MusicPreferenceKnob").transform.localPosition.x, 2);
        // From here the seven buttons must play no sound and log their seven addresses in this
        // order. LanguageButton comes before ContactButton, so the contact address already carries
        // the new language.
        int before = game.Lines.Count;
        game.Run("tap UI/ParentalControlLandscape/RateButton", "tap NewsletterButton", "tap FacebookButton", "tap TwitterButton", "tap YoutubeButton",
            "tap LanguageButton", "tap ContactButton");
        Assert.DoesNotContain(game.Lines.Skip(before), l => l.StartsWith("[sound]"));
        Assert.Equal(new[] { "market://details?id=" + UIScene.AppId, "http://calvilio.com/newsletter", "fb://profile/123456789012345",
            "http://www.facebook.com/123456789012345", "https://twitter.com/calvilio", "https://www.youtube.com/user/CalviLio",
            "https://www.calvilio.com/support?lang=es" }, Urls(game, before));
        Assert.Equal("Ajustes", Title(game));
        // A second language tap reaches the third language, shown by its flag, and restore on the
        // default platform reports that no purchases were found.
        game.Run("tap LanguageButton", "tap RestoreButton");
        Assert.Equal("Flag_BR", game.Get<Image>("LanguageButton").sprite.name);
        Assert.Equal("Not purchases found", Info(game));

        // A relaunch on the same prefs keeps sound and music off and keeps the third language; one
        // more tap returns to English.
        game = Settings(Play.Game("--prefs", prefs)).Run("wait 0.5");
        Assert.Equal(-25f, game.Find("SoundPreferenceKnob").transform.localPosition.x, 2);
        Assert.False(GameManager.instance.soundKit.GetMusicPreference());
        Assert.Equal("Configurações", Title(game));
        game.Run("tap LanguageButton");
        Assert.Equal("Settings", Title(game));
        Assert.Equal("Flag_EN", game.Get<Image>("LanguageButton").sprite.name);
    }

    [Fact]
    public void RestoreOnIosWaitsForTheStoreBehindTheLoadingWindowThenFindsNone()
    {
        // On IPhonePlayer the loading window still covers restore at 4.5 s and is gone by 5.5 s,
        // and the not-found message is worded differently.
        Session demo = Settings(Play.Demo("--platform", "IPhonePlayer")).Run("tap RestoreButton", "wait 4.5");
        Assert.True(demo.Shown("UI/LoadingWindow"));
        demo.Run("wait 1");
        Assert.False(demo.Shown("UI/LoadingWindow"));
        Assert.Equal("Purchases not found", Info(demo));
    }

    [Fact]
    public void RatingFiveStarsLeadsToTheStoreAndFewerToFeedbackInTheLanguage()
    {
        // A rating cut short by closing leaves nothing behind for the next opening.
        Session demo = Play.Demo().Run("wait 3", "tap PlayButton", "tap ButtonsGroup/RateButton", "tap Star3", "wait 1.3", "tap UI/RateThisApp/CloseButton", "wait 0.5");
        RateThisApp rate = UIController.instance.rateThisApp;
        // Reopened after the rating was cut short, the subtitle is opaque and the stars are back
        // at y 0.
        demo.Run("tap ButtonsGroup/RateButton", "wait 1");
        Assert.Equal(new[] { 1f, 0f }, new[] { rate.subtitleLabel.color.a, rate.starsGroup.localPosition.y });
        // Star5 tints all five stars (blue below 0.5); after 4 s the popup says thanks and asks
        // for a store rating.
        demo.Run("tap Star5");
        Assert.Equal(5, rate.starsImages.Count(i => i.color.b < 0.5f));
        demo.Run("wait 4");
        Assert.Equal("Thank you!", rate.titleLabel.text);
        Assert.Equal("Would you rate us on Google Play?", rate.subtitleLabel.text);
        // The button is behind the gate. Passing it opens the store address, closes the popup and
        // saves the current version as LastRateVersion.
        Pass(demo.Run("tap UI/RateThisApp/ButtonGroup/Button"));
        Assert.Equal("market://details?id=" + UIScene.AppId, Url(demo));
        Assert.False(demo.Shown("UI/RateThisApp"));
        Assert.Equal(Application.version, PlayerPrefs.GetString("LastRateVersion"));

        // In Spanish, two stars lead to the feedback texts and to a single help address.
        NextLanguage();
        demo.Run("tap ButtonsGroup/RateButton", "tap Star2");
        Assert.Equal(2, rate.starsImages.Count(i => i.color.b < 0.5f));
        demo.Run("wait 4");
        Assert.Equal("Ayúdanos a mejorar", rate.titleLabel.text);
        Assert.Equal("Enviar comentarios", rate.buttonLabel.text);
        int before = demo.Lines.Count;
        Pass(demo.Run("tap UI/RateThisApp/ButtonGroup/Button"));
        Assert.Equal(new[] { "https://www.calvilio.com/ayuda/" }, Urls(demo, before));
    }

    [Fact]
    public void MoreAppsButtonSlidesInWigglesAndListsTheBundlesAppsBehindTheGate()
    {
        Session game = Play.Game().Run("wait 0.3");
        RectTransform group = game.Get<RectTransform>("MoreAppsButtonGroup");
        Transform icon = game.Find("MoreAppsButtonGroup/Icon").transform;
        // The button group starts 480 units up and slides down to 0 within 2.7 s without wiggling.
        Assert.Equal(480f, group.anchoredPosition.y);
        // Steps the host about 60 times per second of the argument and reports whether the icon's
        // z rotation passed 0.01 at any step.
        Func<float, bool> wiggles = seconds =>
        {
            bool turned = false;
            for (int i = 0; i < seconds * 60; i++)
            {
                Host.Step();
                turned |= Mathf.Abs(icon.localRotation.z) > 0.01f;
            }
            return turned;
        };
        Assert.False(wiggles(2.7f));
        Assert.Equal(0f, group.anchoredPosition.y, 1);
        // Once in place the icon wiggles, rests and wiggles again, read over windows of 1.5, 3.5
        // and 1.5 s.
        Assert.Equal(new[] { true, false, true }, new[] { wiggles(1.5f), wiggles(3.5f), wiggles(1.5f) });

        // In Spanish the ads group lists the bundle's four apps by title at a fixed size; the
        // third ad is behind the gate and opens its store page.
        NextLanguage();
        game.Run("tap MoreAppsButtonGroup/Icon");
        GameObject ads = game.Find("UI/MoreAppsPopupLandscape/AdsGroup");
        Assert.Equal(new[] { "Amigos de la Granja", "Baño de Burbujas", "Jardín de Estrellas", "Pequeños Chefs" },
            ads.GetComponentsInChildren<MoreAppsAd>().Select(a => a.title.text));
        Assert.Equal(new Vector2(1900f, 1680f), ads.GetComponent<RectTransform>().sizeDelta);
        Pass(game.Run("tap MoreAppsAd3"));
        Assert.Equal("market://details?id=com.example.tumblenook.stargarden", Url(game));
        Assert.False(game.Shown("UI/MoreAppsPopupLandscape"));
    }

    [Fact]
    public void FullScreenAdShowsTheBundlesAdAndItsDownloadOpensTheStoreOnce()
    {
        Session demo = Play.Demo("--platform", "IPhonePlayer").Run("wait 3", "tap PlayButton");
        NextLanguage();
        // The full-screen ad shows the bundle's image and icon with Spanish texts.
        demo.Run("tap FullScreenAdButton");
        FullScreenPopup popup = UIController.instance.fullScreenPopup;
        Assert.Equal(new[] { "StarGarden_Night_v1", "StarGarden_Icon", "Jardín de Estrellas", "Planta semillas y míralas brillar de noche" },
            new[] { popup.image.sprite.name, popup.icon.sprite.name, popup.titleLabel.text, popup.subtitleLabel.text });
        demo.Run("tap UI/FullScreenPopupLandscape/CloseButton", "wait 0.5");
        Assert.False(popup.gameObject.activeSelf);

        // Download is behind the gate. After passing, the store address opens once and the popup
        // closes, and a later tap on the ad button does not reopen it.
        Pass(demo.Run("tap FullScreenAdButton", "tap DownloadButton"));
        Assert.Equal("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?pt=PROVIDER_TOKEN&ct=SingleAppPopup-DaycareKids&id=1000000003&mt=8", Url(demo));
        Assert.False(popup.gameObject.activeSelf);
        demo.Run("tap FullScreenAdButton", "wait 0.5");
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void StartPopupComesEverySecondLaunchInTurn()
    {
        // Seven launches share one prefs file. A popup comes on every second launch from the third
        // one, cycling through rate, more apps and full screen.
        string prefs = Prefs();
        Assert.Equal(new[] { null, null, "RateThisApp", null, "MoreAppsPopupLandscape", null, "FullScreenPopupLandscape" },
            Enumerable.Range(0, 7).Select(_ => StartPopup(Play.Demo("--prefs", prefs).Run("wait 4"))));
    }

    [Fact]
    public void BuyButtonAsksTheGrownUpAndTheStoreDeclines()
    {
        // The buy button asks first. The neutral answer opens more apps instead, and the positive
        // answer goes through the gate to a failed purchase, leaving the full version locked and
        // the buy button shown.
        Session game = Play.Game().Run("wait 3", "tap BuyFullVersionButton", "wait 0.5");
        Assert.Equal("Unlock every room of the daycare?", Info(game));
        game.Run("tap NeutralButton", "wait 0.5");
        Assert.True(game.Shown("UI/MoreAppsPopupLandscape"));
        Pass(game.Run("tap UI/MoreAppsPopupLandscape/CloseButton", "wait 0.5", "tap BuyFullVersionButton", "wait 0.5", "tap PositiveButton", "wait 0.5"));
        Assert.Equal("Purchase Failed", Info(game));
        Assert.False(GameManager.instance.appDefinition.isFullVersion);
        Assert.True(game.Shown("BuyFullVersionButton"));
    }

    [Fact]
    public void RoomSevensOfferPausesTheGameAndBuysThroughTheGate()
    {
        // Fifteen seconds cover the introduction; seven right arrows then reach room 7, where
        // tapping the offer sign pauses the game.
        Session game = Play.Game().Run("wait 3", "tap PlayButton", "wait 15");
        game.Run(Enumerable.Repeat(new[] { "tap ArrowRight", "wait 1.2" }, 7).SelectMany(c => c).ToArray());
        game.Run("tap OfferSign", "wait 1.5");
        Assert.Equal(GameState.Paused, GameManager.instance.gameState);
        Pass(game.Run("tap BuyButton", "wait 0.5"));
        Assert.Equal("Purchase Failed", Info(game));
        // Dismissing the failure and tapping the offer's background resumes play and hides the
        // offer.
        game.Run("wait 0.5", "tap UI/InfoWindow/NeutralButton", "wait 0.5", "tap FullVersionOffer/Background", "wait 0.5");
        Assert.Equal(GameState.Playing, GameManager.instance.gameState);
        Assert.False(game.Shown("FullVersionOffer/Background"));
    }

    [Fact]
    public void ASaleThanksHidesTheBuyButtonAndUnlocksTheFullVersionForGood()
    {
        string prefs = Prefs();
        Session game = Play.Game("--prefs", prefs).Run("wait 3", "tap BuyFullVersionButton", "wait 0.5", "tap PositiveButton", "wait 0.5");
        // The gate is passed while the store will sell, so the purchase succeeds: a thank-you
        // message, the buy button hidden and the bundle saved in prefs.
        Selling(() => Pass(game));
        Assert.Equal("Thank you for your purchase!", Info(game));
        Assert.False(game.Shown("BuyFullVersionButton"));
        Assert.Equal("daycare-full-version", PlayerPrefs.GetString("Bundle"));
        // A relaunch on those prefs starts with the lock present; within a second the full version
        // is set and the lock and buy button are gone.
        Session next = Play.Game("--prefs", prefs);
        Assert.NotNull(next.Find("FullVersionLock"));
        next.Run("wait 1");
        Assert.True(GameManager.instance.appDefinition.isFullVersion);
        Assert.Null(next.Find("FullVersionLock"));
        Assert.Null(next.Find("BuyFullVersionButton"));
    }

    [Fact]
    public void MailOpensAnEscapedMailtoAddress()
    {
        Session demo = Play.Demo();
        // Spaces and & in the subject and body are percent-escaped, as %20 and %26, in the logged
        // mailto address.
        SendMailCrossPlatform.SendEmail("help@calvilio.com", "Daycare question", "Hi there & thanks");
        Assert.Equal("mailto:help@calvilio.com?subject=Daycare%20question&body=Hi%20there%20%26%20thanks", Url(demo));
    }

    [Fact]
    public void PopupsStackOverEachOtherWithBackgroundBlurAndSpinningGears()
    {
        Session demo = Play.Demo().Run("wait 3", "tap PlayButton", "tap ButtonsGroup/RateButton");
        BlurOptimized blur = demo.Get<BlurOptimized>("MainCamera");
        Assert.True(blur.enabled && demo.Shown("UI/Background"));
        // The open popup covers the scene's buttons: the purchase is asked for under it, as a store prompt would be.
        demo.Get<SceneTest>("SceneTest").OnTapOnPurchaseButton();
        // While the rate popup is hidden under the loading window, that window's gear turns
        // between two frames a tenth of a second apart.
        Transform gear = demo.Run("wait 0.1").Find("Gear1").transform;
        Quaternion turn = gear.localRotation;
        demo.Run("wait 0.1");
        Assert.NotEqual(turn, gear.localRotation);
        Assert.False(demo.Shown("UI/RateThisApp"));
        // After a second the loading window has given way to the info window. Its neutral button
        // brings the rate popup back, still blurred, and closing that popup clears the blur and
        // the background.
        demo.Run("wait 1");
        Assert.False(demo.Shown("UI/LoadingWindow"));
        Assert.True(demo.Shown("UI/InfoWindow"));
        demo.Run("tap NeutralButton", "wait 0.5");
        Assert.True(demo.Shown("UI/RateThisApp") && blur.enabled);
        demo.Run("tap UI/RateThisApp/CloseButton", "wait 0.5");
        Assert.False(blur.enabled || demo.Shown("UI/Background"));
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void GateWantsThreeOrFourRightTapsInARowAndAWrongLockStartsAgain()
    {
        // Across seeds 1 to 5 the gate asks for exactly 3 or 4 taps.
        Assert.Equal(new[] { 3, 4 }, Enumerable.Range(1, 5).Select(seed =>
        {
            Play.Demo("--seed", seed.ToString()).Run("wait 3", "tap ParentalControlButton");
            return Taps;
        }).Distinct().OrderBy(t => t));

        Session demo = Play.Demo("--seed", "3").Run("wait 3", "tap ParentalControlButton");
        string color = Lock;
        // The other button is Pink unless the lock is Pink, when it is Green, so it is always the
        // wrong one. Tapped after Taps − 1 right taps, it resets the progress to 0.
        string[] allButOne = Enumerable.Repeat("tap " + color + "Button", Taps - 1).ToArray();
        demo.Run(allButOne).Run("tap " + (color == "Pink" ? "Green" : "Pink") + "Button", "wait 0.5");
        Assert.Equal(0f, demo.Get<Image>(color + "ButtonProgress").fillAmount);
        // Taps − 1 taps after the reset leave the gate open; the same again completes the count,
        // closes the gate and logs a single success.
        demo.Run(allButOne).Run("wait 1");
        Assert.True(demo.Shown("UI/ParentalGate"));
        demo.Run(allButOne).Run("wait 1");
        Assert.False(demo.Shown("UI/ParentalGate"));
        Assert.Single(demo.Lines, l => l.StartsWith("[log] Analytics: ParentalGateSuccess"));
    }

    [Theory]
    [InlineData(0, 0, false, null, 0)]
    [InlineData(1, 0, false, null, 0)]
    [InlineData(2, 0, false, "RateThisApp", 1)]
    [InlineData(2, 0, true, "MoreAppsPopupLandscape", 1)]
    [InlineData(4, 1, false, "MoreAppsPopupLandscape", 2)]
    [InlineData(6, 2, false, "FullScreenPopupLandscape", 0)]
    public void StartPopupFollowsTheSessionCount(int sessions, int last, bool rated, string popup, int next)
    {
        // The counters are written after a first launch on the fresh prefs and read by the second
        // launch. With 2 sessions and last 0 the rate popup shows, unless this version was already
        // rated, in which case more apps comes instead. 6 sessions after last 2 gives full screen
        // and wraps next to 0, and each launch adds one session.
        string prefs = Prefs();
        Play.Demo("--prefs", prefs);
        PlayerPrefs.SetInt("ApplicationSessions", sessions);
        PlayerPrefs.SetInt("LastPopupShowed", last);
        PlayerPrefs.SetString("LastRateVersion", rated ? Application.version : "0.9");
        Assert.Equal(popup, StartPopup(Play.Demo("--prefs", prefs).Run("wait 4")));
        Assert.Equal(next, PlayerPrefs.GetInt("LastPopupShowed"));
        Assert.Equal(sessions + 1, PlayerPrefs.GetInt("ApplicationSessions"));
    }

    [Fact]
    public void BlurStaysOnUntilEveryRequestIsReleasedOrForcedOff()
    {
        Session demo = Play.Demo().Run("wait 3", "tap PlayButton");
        UIController ui = UIController.instance;
        BlurOptimized blur = demo.Get<BlurOptimized>("MainCamera");
        // ShowBlur and HideBlur count requests: two shows need two hides before the blur goes off.
        ui.ShowBlur();
        ui.ShowBlur();
        ui.HideBlur();
        Assert.True(blur.enabled);
        ui.HideBlur();
        Assert.False(blur.enabled);
        ui.ShowBlur();
        ui.ShowBlur();
        // HideBlur(true) turns the blur off at once whatever the count; a single later show turns
        // it back on.
        ui.HideBlur(true);
        Assert.False(blur.enabled);
        ui.ShowBlur();
        Assert.True(blur.enabled);
    }

    [Fact]
    public void ReceiptCheckAcceptsOnlyAGenuineReceiptForTheFullVersion()
    {
        Session demo = Play.Demo().Run("wait 3");
        // A sale is made so that the store controller holds a receipt for the full version.
        Selling(() => demo.Run("tap PlayButton", "tap PurchaseButton", "wait 1"));
        // The private static storeController and the private IsReceiptValid are reached by
        // reflection, and the check is invoked on the game's StoreKit.
        IStoreController store = (IStoreController)typeof(StoreKit).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string receipt = store.products.WithID(UIScene.InAppId).receipt;
        MethodInfo check = typeof(StoreKit).GetMethod("IsReceiptValid", BindingFlags.NonPublic | BindingFlags.Instance);
        Func<string, bool> valid = r => (bool)check.Invoke(GameManager.instance.storeKit, new object[] { r });
        // Only the real receipt passes. A receipt naming another product, a string that is not a
        // receipt, and the real receipt after inAppId changes are all refused.
        Assert.True(valid(receipt));
        Assert.False(valid(receipt.Replace(UIScene.InAppId, UIScene.InAppId + ".free")));
        Assert.False(valid("not a receipt"));
        GameManager.instance.appDefinition.inAppId = UIScene.InAppId + ".other";
        Assert.False(valid(receipt));
    }
}
