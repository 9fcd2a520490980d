// The kit's parts common to both scenes: GameManager with its kits, and the UI root with UIController, curtain and every popup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using ZenraNia;
using static SceneKit;

/// <summary>
/// Builds the shared objects at run time from code: each builder creates objects, attaches the
/// kit's components, and hands them their references and texts. AppId and InAppId are reused by
/// AppDefinition below.
/// </summary>
public static class UIScene
{
    /// <summary>
    /// The app identifier, copied into AppDefinition.appID.
    /// </summary>
    public const string AppId = "com.example.daycare";
    /// <summary>
    /// The in-app purchase identifier, copied into AppDefinition.inAppId.
    /// </summary>
    public const string InAppId = "com.example.daycare.fullversion";

    // Builds GameManager, then the scene's own objects (if any), the UI root and the EventSystem; returns the UI root.
    // The scene's objects come before the UI so that a bare name (found breadth-first over the roots in order)
    // reaches the scene's object before a popup's of the same name.
    public static GameObject Build(System.Action sceneObjects = null)
    {
        BuildGameManager();
        if (sceneObjects != null)
        {
            // A null callback skips this step, and the UI is still built.
            sceneObjects();
        }
        GameObject ui = BuildUI();
        // uGUI Buttons receive pointer clicks only when the scene has an EventSystem, so without
        // this object every button built in BuildUI would ignore taps.
        Make<EventSystem>("EventSystem", null);
        return ui;
    }

    // The scene's main camera with its blur (scripts register the blur with UIController themselves).
    public static Camera MainCamera(GameObject parent, Vector3 localPosition)
    {
        // A null parent puts the camera at the scene root.
        GameObject go = Make("MainCamera", parent != null ? parent.transform : null, localPosition);
        // Camera.main finds the camera by this tag. EffectsController.PlayAt returns without
        // playing anything when Camera.main is null.
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<BlurOptimized>();
        return camera;
    }

    /// <summary>
    /// Creates a new in-memory AppDefinition on every call. Nothing caches it, so two calls give
    /// two separate objects with equal values.
    /// </summary>
    public static AppDefinition AppDefinition()
    {
        AppDefinition app = ScriptableObject.CreateInstance<AppDefinition>();
        app.name = "AppDefinition";
        app.appNameID = "DaycareKids";
        app.appNameString = "Daycare Kids";
        app.appID = AppId;
        // The app starts as the free version.
        app.isFullVersion = false;
        app.fullVersionProtectionKey = "daycare-full-version";
        app.inAppPriceUSD = 2.99f;
        app.inAppId = InAppId;
        return app;
    }

    /// <summary>
    /// Creates the GameManager object and its kit children, gives it an AppDefinition, then fills
    /// the store's texts. Build ignores the returned component.
    /// </summary>
    static GameManager BuildGameManager()
    {
        GameObject root = Make("GameManager", null);
        GameManager manager = root.AddComponent<GameManager>();
        Make<SoundKit>("SoundKit", root);
        Make<LanguageKit>("LanguageKit", root);
        Make<AnalyticsKit>("AnalyticsKit", root);
        StoreKit store = Make<StoreKit>("StoreKit", root);
        Make<AdBundleLoader>("AdBundleLoader", root);
        // The field is named by a string here, as in every Set and Add call in this file, so
        // renaming a field means updating these strings too.
        Set(manager, "appDefinition", AppDefinition());
        // Wire runs only after the kit children and the AppDefinition are in place.
        Wire(manager);

        // Each Texts call takes a key, then the English, Spanish and Portuguese wording.
        store.thankYouText = Texts("ThankYouText", "Thank you for your purchase!", "¡Gracias por tu compra!", "Obrigado pela sua compra!");
        store.messageText = Texts("MessageText", "Message", "Mensaje", "Mensagem");
        store.onlyForParentsText = Texts("OnlyForParentsText", "Only for parents", "Solo para padres", "Somente para os pais");
        store.askToBuyText = Texts("AskToBuyText", "Unlock every room of the daycare?", "¿Desbloquear todas las salas de la guardería?", "Desbloquear todas as salas da creche?");
        store.errorValidatingText = Texts("ErrorValidatingText", "The purchase could not be validated.", "No se pudo validar la compra.", "Não foi possível validar a compra.");
        store.storeNotAvailableText = Texts("StoreNotAvailableText", "The store is not available right now.", "La tienda no está disponible ahora.", "A loja não está disponível agora.");
        store.noText = Texts("NoText", "No", "No", "Não");
        store.yesText = Texts("YesText", "Yes", "Sí", "Sim");
        return manager;
    }

    /// <summary>
    /// Builds the screen-sized UI root and everything on it. In uGUI later siblings draw over
    /// earlier ones, so creation order here is also drawing order.
    /// </summary>
    static GameObject BuildUI()
    {
        // The root is centred at half the screen size and spans the full screen. For example, on
        // 1920x1080 its centre is (960, 540) and the rect is 1920x1080.
        GameObject ui = UI("UI", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height).gameObject;
        ui.AddComponent<Canvas>();
        // UIController must be added before the more-apps button is built, because
        // BuildMoreAppsButton binds its icon to controller.ShowMoreApps.
        UIController controller = ui.AddComponent<UIController>();

        // The Android back-button handler gets its quit dialog's wording here.
        AndroidButtonController back = ui.AddComponent<AndroidButtonController>();
        back.quitGameTitle = Texts("QuitGameTitle", "Quit", "Salir", "Sair");
        back.quitGameQuestion = Texts("QuitGameQuestion", "Do you want to leave the game?", "¿Quieres salir del juego?", "Você quer sair do jogo?");
        back.quitGameAffirmative = Texts("QuitGameAffirmative", "Yes", "Sí", "Sim");
        back.quitGameNegative = Texts("QuitGameNegative", "No", "No", "Não");

        // A full-screen image that starts fully transparent (alpha 0) and switched off; it is
        // passed to UIController as its background field.
        Image background = Image("Background", ui, 0f, 0f, Screen.width, Screen.height, true);
        background.color = new Color(0f, 0f, 0f, 0f);
        background.gameObject.SetActive(false);

        GameObject moreAppsButton = BuildMoreAppsButton(ui, controller);
        ParentalGate gate = BuildParentalGate(ui);
        RateThisApp rate = BuildRateThisApp(ui);
        InfoWindow info = BuildInfoWindow(ui);
        LoadingWindow loading = BuildLoadingWindow(ui);

        // The arguments alternate field name and value. C# evaluates them left to right, so the
        // six orientation popups are created in the listed order, after LoadingWindow and before
        // the curtain.
        Set(controller,
            "openWindowClip", Clip("OpenWindowClip"),
            "closeWindowClip", Clip("CloseWindowClip"),
            "parentalGateRightButtonClip", Clip("ParentalGateRightButtonClip"),
            "parentalGateWrongButtonClip", Clip("ParentalGateWrongButtonClip"),
            "parentalGateSuccessClip", Clip("ParentalGateSuccessClip"),
            "genericButton", Clip("GenericButton"),
            "background", background,
            "moreAppsButton", moreAppsButton,
            "parentalGate", gate,
            "rateThisApp", rate,
            "infoTextWindow", info,
            "loadingWindow", loading,
            "moreAppsPopupLandscape", BuildMoreAppsPopup("MoreAppsPopupLandscape", ui, false),
            "moreAppsPopupPortrait", BuildMoreAppsPopup("MoreAppsPopupPortrait", ui, true),
            "parentalControlLandscape", BuildParentalControl("ParentalControlLandscape", ui, false),
            "parentalControlPortrait", BuildParentalControl("ParentalControlPortrait", ui, true),
            "fullScreenPopupLandscape", BuildFullScreenPopup("FullScreenPopupLandscape", ui, false),
            "fullScreenPopupPortrait", BuildFullScreenPopup("FullScreenPopupPortrait", ui, true));

        // The curtain is last, over everything, until it lifts.
        Image curtainImage = Image("CalviLioCurtain", ui, 0f, 0f, Screen.width, Screen.height, true);
        Group(curtainImage.gameObject);
        // CalviLioCurtain.HideWithDelay falls back to GetComponent<CanvasGroup>() on its own
        // object when curtainGroup is unset, so the component belongs on the image's object.
        CalviLioCurtain curtain = curtainImage.gameObject.AddComponent<CalviLioCurtain>();
        Wire(curtain);
        // Assigned directly as a public field, unlike the controller fields passed through Set
        // above.
        controller.curtain = curtain;
        return ui;
    }

    static GameObject BuildMoreAppsButton(GameObject ui, UIController controller)
    {
        // The button sits near the root's top-left corner: x = -w/2 + 200 and y = h/2 - 200, so on
        // 1920x1080 its centre is (-760, 340), at 300x300.
        RectTransform rt = UI("MoreAppsButton", ui, -Screen.width / 2f + 200f, Screen.height / 2f - 200f, 300f, 300f);
        // The button gets its own Canvas, which MoreAppsButton receives below as
        // moreAppsButtonCanvas.
        rt.gameObject.AddComponent<Canvas>();
        MoreAppsButton more = rt.gameObject.AddComponent<MoreAppsButton>();
        RectTransform group = UI("MoreAppsButtonGroup", rt.gameObject, 0f, 0f, 300f, 300f);
        // The 240x240 icon sits inside the 300x300 group, and a tap goes straight to
        // UIController.ShowMoreApps.
        Button icon = Button("Icon", group.gameObject, controller.ShowMoreApps, 0f, 0f, 240f, 240f);
        more.moreAppsButtonCanvas = rt.GetComponent<Canvas>();
        more.moreAppsButtonGroup = group;
        more.iconTransform = icon.GetComponent<RectTransform>();
        more.iconImage = icon.GetComponent<Image>();
        return rt.gameObject;
    }

    /// <summary>
    /// Every popup starts as a screen-sized rect centred on the UI root and passed through Group,
    /// with its window component T added last. Callers then add their widgets under the returned
    /// component's object.
    /// </summary>
    static T Popup<T>(string name, GameObject ui) where T : PopupUIManagerWindowBase
    {
        RectTransform rt = UI(name, ui, 0f, 0f, Screen.width, Screen.height);
        Group(rt.gameObject);
        return rt.gameObject.AddComponent<T>();
    }

    static ParentalGate BuildParentalGate(GameObject ui)
    {
        ParentalGate gate = Popup<ParentalGate>("ParentalGate", ui);
        GameObject go = gate.gameObject;
        LocalizedText("TitleLabel", go, Texts("ParentalGateTitle", "Parents only", "Solo para padres", "Somente para os pais"), 0f, 380f);
        // The instructions label starts with empty text.
        Text("InstructionsLabel", go, "", 0f, 260f, 900f, 80f);
        string[] colors = { "Pink", "Yellow", "Green" };
        for (int i = 0; i < colors.Length; i++)
        {
            // Copying the colour into a loop-local gives each lambda its own value. A for-loop
            // variable is shared across iterations, so a lambda reading colors[i] would run after
            // the loop with i = 3, past the end of the array.
            string color = colors[i];
            // x = (i - 1) * 320 places Pink, Yellow and Green at -320, 0 and 320.
            Button lockButton = Button(color + "Button", go, () => gate.OnLockTap(color), (i - 1) * 320f, 0f, 240f, 240f);
            Image progress = Image(color + "ButtonProgress", lockButton.gameObject, 0f, 0f, 240f, 240f);
            // Each progress image starts empty: fillAmount 0, on its 0..1 range.
            progress.fillAmount = 0f;
        }
        Button("CloseButton", go, gate.OnCloseButtonTap, 700f, 380f, 120f, 120f);
        Wire(gate);
        return gate;
    }

    static RateThisApp BuildRateThisApp(GameObject ui)
    {
        RateThisApp rate = Popup<RateThisApp>("RateThisApp", ui);
        GameObject go = rate.gameObject;
        // The texts are assigned before the labels are built, because the title and subtitle
        // labels read from these fields.
        rate.rateGameTitleText = Texts("RateGameTitleText", "Do you like this game?", "¿Te gusta este juego?", "Você gosta deste jogo?");
        rate.rateGameSubtitleText = Texts("RateGameSubtitleText", "Tap the stars to rate it", "Toca las estrellas para valorarlo", "Toque nas estrelas para avaliá-lo");
        rate.rateOnStoreTitleText = Texts("RateOnStoreTitleText", "Thank you!", "¡Gracias!", "Obrigado!");
        rate.rateOnAppStoreSubtitleText = Texts("RateOnAppStoreSubtitleText", "Would you rate us on the App Store?", "¿Nos valoras en la App Store?", "Você nos avalia na App Store?");
        rate.rateOnGooglePlaySubtitleText = Texts("RateOnGooglePlaySubtitleText", "Would you rate us on Google Play?", "¿Nos valoras en Google Play?", "Você nos avalia no Google Play?");
        rate.feedbackTitleText = Texts("FeedbackTitleText", "Help us improve", "Ayúdanos a mejorar", "Ajude-nos a melhorar");
        rate.feedbackSubtitleText = Texts("FeedbackSubtitleText", "Tell us what we can do better", "Cuéntanos qué podemos mejorar", "Conte-nos o que podemos melhorar");
        rate.rateButtonText = Texts("RateButtonText", "Rate", "Valorar", "Avaliar");
        rate.feedbackButtonText = Texts("FeedbackButtonText", "Send feedback", "Enviar comentarios", "Enviar comentários");

        // Each label copies the first localization entry once, at build time.
        Text("TitleLabel", go, rate.rateGameTitleText.localizations[0].text, 0f, 300f, 900f, 80f);
        Text("SubtitleLabel", go, rate.rateGameSubtitleText.localizations[0].text, 0f, 200f, 900f, 80f);
        RectTransform stars = UI("StarsGroup", go, 0f, 0f, 1000f, 200f);
        List<Image> images = new List<Image>();
        List<Button> buttons = new List<Button>();
        for (int i = 1; i <= 5; i++)
        {
            // count copies i so that each star's lambda sends its own rating, 1 to 5, rather than
            // the shared loop variable's final value 6.
            int count = i;
            // x = (i - 3) * 180 places the five stars at -360, -180, 0, 180 and 360.
            Button star = Button("Star" + i, stars.gameObject, () => rate.OnStarButtonTap(count), (i - 3) * 180f, 0f);
            buttons.Add(star);
            images.Add(star.GetComponent<Image>());
        }
        // Both arrays follow star order, so index k holds star k + 1.
        rate.starsImages = images.ToArray();
        rate.starsButtons = buttons.ToArray();

        RectTransform buttonGroup = UI("ButtonGroup", go, 0f, -250f, 400f, 140f);
        Group(buttonGroup.gameObject, 0f, false);
        LabelledButton("Button", buttonGroup.gameObject, "", null);
        Button("CloseButton", go, rate.OnCloseButtonTap, 700f, 380f, 120f, 120f);
        Wire(rate);
        return rate;
    }

    static InfoWindow BuildInfoWindow(GameObject ui)
    {
        InfoWindow info = Popup<InfoWindow>("InfoWindow", ui);
        GameObject go = info.gameObject;
        // The title and info labels start empty. The OK button sits at x 0 and the second button
        // at x 216, both at y -250.
        Text("TitleLabel", go, "", 0f, 300f, 900f, 80f);
        Text("InfoLabel", go, "", 0f, 100f, 900f, 200f);
        LabelledButton("NeutralButton", go, "OK", info.OnNeutralButtonTap, 0f, -250f);
        LabelledButton("PositiveButton", go, "", info.OnPositiveButtonTap, 216f, -250f);
        Wire(info);
        return info;
    }

    static LoadingWindow BuildLoadingWindow(GameObject ui)
    {
        LoadingWindow loading = Popup<LoadingWindow>("LoadingWindow", ui);
        GameObject go = loading.gameObject;
        // The loading window's own dimmer is half-transparent black (alpha 0.5), unlike the root
        // background's alpha 0.
        Image background = Image("Background", go, 0f, 0f, Screen.width, Screen.height, true);
        background.color = new Color(0f, 0f, 0f, 0.5f);
        // Three gears sit at x -120, 0 and 120, with the middle one raised to y 60.
        Image("Gear1", go, -120f, 0f);
        Image("Gear2", go, 0f, 60f);
        Image("Gear3", go, 120f, 0f);
        Wire(loading);
        return loading;
    }

    /// <summary>
    /// One builder serves both orientations. The portrait flag sets the title height, the size of
    /// the ads area and the layout of the four entries.
    /// </summary>
    static MoreAppsPopup BuildMoreAppsPopup(string name, GameObject ui, bool portrait)
    {
        MoreAppsPopup popup = Popup<MoreAppsPopup>(name, ui);
        GameObject go = popup.gameObject;
        LocalizedText("TitleLabel", go, Texts("MoreAppsTitle", "More Apps", "Más Apps", "Mais Apps"), 0f, portrait ? 800f : 440f);
        RectTransform ads = UI("AdsGroup", go, 0f, 0f, portrait ? 1120f : 1900f, 860f);
        for (int i = 1; i <= 4; i++)
        {
            // Landscape lays the entries in a row: x = (i - 2.5) * 460 gives -690, -230, 230 and
            // 690. Portrait stacks them: y = 600 - i * 410 gives 190, -220, -630 and -1040.
            float x = portrait ? 0f : (i - 2.5f) * 460f;
            float y = portrait ? 600f - i * 410f : 0f;
            RectTransform entry = UI("MoreAppsAd" + i, ads.gameObject, x, y, 420f, 400f);
            MoreAppsAd ad = entry.gameObject.AddComponent<MoreAppsAd>();
            // The entry's frame image is also the Button's target graphic, so the whole 420x400
            // entry takes taps.
            Image touch = entry.gameObject.AddComponent<Image>();
            touch.sprite = Sprite("MoreAppsAdFrame");
            Button button = entry.gameObject.AddComponent<Button>();
            button.targetGraphic = touch;
            // Taps go to this entry's own MoreAppsAd; the listener is added only after both
            // components exist on the entry.
            button.onClick.AddPersistentListener(ad.OnTap);
            Image("Icon", entry.gameObject, 0f, 60f, 240f, 240f);
            Image("NewBadge", entry.gameObject, 150f, 150f, 80f, 80f);
            Text("Title", entry.gameObject, "", 0f, -100f);
            Text("Subtitle", entry.gameObject, "", 0f, -150f);
            Wire(ad);
        }
        // The close button's corner swaps axes with orientation: (860, 440) in landscape and (440,
        // 860) in portrait.
        Button("CloseButton", go, popup.OnTapCloseButton, portrait ? 440f : 860f, portrait ? 860f : 440f, 120f, 120f);
        Wire(popup);
        return popup;
    }

    static ParentalControl BuildParentalControl(string name, GameObject ui, bool portrait)
    {
        ParentalControl control = Popup<ParentalControl>(name, ui);
        GameObject go = control.gameObject;
        // top is the title's height, 800 in portrait and 420 in landscape; every row below is
        // measured down from it.
        float top = portrait ? 800f : 420f;
        LocalizedText("TitleLabel", go, Texts("ParentalControlTitle", "Settings", "Ajustes", "Configurações"), 0f, top);

        // The sound and music toggles share a layout: a 200x100 background, a 90x90 knob offset 25
        // to the right, and a label 90 above, all 200 below the title.
        Button sound = Button("SoundButton", go, control.OnTapSoundButton, -300f, top - 200f, 200f, 100f);
        Image("SoundPreferenceBackground", sound.gameObject, 0f, 0f, 200f, 100f);
        Image("SoundPreferenceKnob", sound.gameObject, 25f, 0f, 90f, 90f);
        LocalizedText("SoundLabel", sound.gameObject, Texts("SoundLabelText", "Sound", "Sonido", "Som"), 0f, 90f);
        Button music = Button("MusicButton", go, control.OnTapMusicButton, 0f, top - 200f, 200f, 100f);
        Image("MusicPreferenceBackground", music.gameObject, 0f, 0f, 200f, 100f);
        Image("MusicPreferenceKnob", music.gameObject, 25f, 0f, 90f, 90f);
        LocalizedText("MusicLabel", music.gameObject, Texts("MusicLabelText", "Music", "Música", "Música"), 0f, 90f);
        // The language button is taller (140), and ChangeImageWithLanguage swaps its flag, holding
        // one sprite for each of the three languages.
        Button language = Button("LanguageButton", go, control.OnTapLanguageButton, 300f, top - 200f, 200f, 140f);
        ChangeImageWithLanguage flag = language.gameObject.AddComponent<ChangeImageWithLanguage>();
        flag.englishSprite = Sprite("Flag_EN");
        flag.spanishSprite = Sprite("Flag_ES");
        flag.portugueseSprite = Sprite("Flag_BR");

        // Rows fall 250 apart from top - 450. In landscape, rate/contact/newsletter sit at -30,
        // the social buttons at -280 and Restore at -530; in portrait these are 350, 100 and -150.
        float row = top - 450f;
        Button("RateButton", go, control.OnTapRateButton, -300f, row);
        Button("ContactButton", go, control.OnContactButtonTap, 0f, row);
        Button("NewsletterButton", go, control.OnNewsletterButtonTap, 300f, row);
        row -= 250f;
        Button("FacebookButton", go, control.OnTapFacebookButton, -300f, row);
        Button("TwitterButton", go, control.OnTapTwitterButton, 0f, row);
        Button("YoutubeButton", go, control.OnTapYoutubeButton, 300f, row);
        LabelledButton("RestoreButton", go, "Restore", control.OnTapRestoreButton, 0f, row - 250f);
        // Only x changes with orientation here; y stays at top in both.
        Button("CloseButton", go, control.OnTapCloseButton, portrait ? 440f : 860f, top, 120f, 120f);
        Wire(control);
        return control;
    }

    static FullScreenPopup BuildFullScreenPopup(string name, GameObject ui, bool portrait)
    {
        FullScreenPopup popup = Popup<FullScreenPopup>(name, ui);
        GameObject go = popup.gameObject;
        // Landscape puts a 1600x700 image above a bottom strip, with the icon at left and download
        // at right. Portrait stacks a 1000x1000 image above the icon, the labels and a centred
        // download button.
        Image("Image", go, 0f, portrait ? 300f : 100f, portrait ? 1000f : 1600f, portrait ? 1000f : 700f);
        Image("Icon", go, portrait ? -350f : -700f, portrait ? -400f : -380f, 200f, 200f);
        Text("TitleLabel", go, "", 0f, portrait ? -350f : -350f);
        Text("SubtitleLabel", go, "", 0f, portrait ? -450f : -420f);
        Button download = Button("DownloadButton", go, popup.OnTapDownloadButton, portrait ? 0f : 650f, portrait ? -650f : -380f, 360f, 120f);
        // The label is a child of the download button, so it moves with it.
        LocalizedText("DownloadButtonLabel", download.gameObject, Texts("DownloadButtonText", "Download", "Descargar", "Baixar"));
        Button("CloseButton", go, popup.OnTapCloseButton, portrait ? 440f : 860f, portrait ? 860f : 440f, 120f, 120f);
        Wire(popup);
        return popup;
    }
}
