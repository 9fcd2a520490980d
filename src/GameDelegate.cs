/*
 * Connects the scene to the game's state machine. Start registers the camera blur, subscribes to
 * state changes and store purchases, hides the title, places the camera and then runs the state
 * handler once for the state current at start-up. OnGameStateChanged switches touch input, the
 * title screen and the introduction on or off per state. PlayGame enters Intro on its first call
 * and Playing after that. Introduction calls OnGameStartedAfterIntroduction when its sequence
 * ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;


public class GameDelegate : Singleton<GameDelegate> {
    //
    // Fields
    //
    private Introduction introduction;
    public CharacterSelectionDock CharacterSelectionDock;
    public GameObject FakePlayGroundView;
    public EnvironmentController EnvironmentController;
    public GameTitleController GameTitle;
    public Physics2DRaycaster touchRaycaster;
    public BlurOptimized mainCamera;

    /// <summary>
    /// The first play runs the introduction; later plays go straight into the game.
    /// </summary>
    bool isFirstTime = true;

    //
    // Public methods
    //
    public void PlayGame() {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.GenericButton, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        GameManager.instance.SetGameState(isFirstTime ? GameState.Intro : GameState.Playing);
        isFirstTime = false;
    }

    //
    // Private methods
    //

    void Start() {
        UIController.instance.AddCameraBlur(mainCamera);

        GameManager.instance.gameStateChanged += OnGameStateChanged;
        GameManager.instance.storeKit.onStorePurchaseSuccess += OnUserBoughtFullVersion;

        GameTitle.gameObject.SetActive( false );
        Camera.main.transform.localPosition = new Vector3(0, 4.4f, 0);

        introduction = GetComponent<Introduction>();
        // Applies the state already set at start-up, since the handler is otherwise only reached
        // through the gameStateChanged subscription.
        OnGameStateChanged();
    }

    public void OnGameStartedAfterIntroduction() {
        // Removes the placeholder playground, refreshes the dock for the rooms' new occupants and
        // starts the scene's time counter.
        Destroy(FakePlayGroundView);
        CharacterSelectionDock.OnRoomChanged();
        SceneController.instance.StartCountingTime();
    }

    public void OnBuyFullVersionButtonTap() {
        GameManager.instance.storeKit.AskToBuy();
    }

    public void OnParentalControlButtonTap() {
        // Passes the parental-control panel's Show method to the gate rather than opening the
        // panel here.
        UIController.instance.parentalGate.Show("ParentalControl", UIController.instance.parentalControl.Show);
    }

    void OnUserBoughtFullVersion() {
        GameUIManager.instance.HideBuyFullVersion();
    }

    void OnGameStateChanged() {
        switch (GameManager.instance.gameState) {
            case GameState.Intro:
                // Of the four states handled, only Playing turns the 2D touch raycaster on.
                touchRaycaster.enabled = false;
                GameTitle.gameObject.SetActive( false );
                // Pauses traffic for the introduction; EnvironmentController resumes it by itself
                // 15.5 s later.
                EnvironmentController.PauseCars();
                introduction.ShowIntroduction();
                break;
            case GameState.GameTitle:
                touchRaycaster.enabled = false;
                GameTitle.Show();
                break;
            case GameState.Playing:
                GameTitle.gameObject.SetActive( false );
                touchRaycaster.enabled = true;
                GameUIManager.instance.HideGameTitle();
                break;
            case GameState.Paused:
                touchRaycaster.enabled = false;

                break;
        }
    }
}
