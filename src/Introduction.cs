/*
 * Plays the scripted opening: a bus pulls up, its door opens, five children enter on timed tweens
 * and the bus drives off while the camera glides to its play position. Awake collects the children
 * and shuffles their order, so which child runs and which walks differs per launch. Runners follow
 * a curved path into rooms 1 and 2, and walkers cross straight to room 0. Each arrival restores
 * physics and registers the child with its room. The camera tween's completion ends the sequence
 * and hands control to GameDelegate.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Introduction : MonoBehaviour {
    public CharacterSelectionDock CharacterSelectionDock;
    public Transform Bus;
    public Transform BusDoor;
    public Transform CharactersGroup;
    public Transform DaycareDoor;
    public Transform Camera;

    /// <summary>
    /// Filled in Awake from CharactersGroup's children. ShowIntroduction reads all five slots, so
    /// the group needs exactly five children carrying an Interactable.
    /// </summary>
    Interactable[] children = new Interactable[5];

    /// <summary>
    /// Shuffled in Awake; position i in this array decides how child numCharacters[i] enters.
    /// </summary>
    int[] numCharacters = new int[] { 0, 1, 2, 3, 4 };
    /// <summary>
    /// Counts walkers already scheduled, not yet arrived, because CharacterEntersWalking increments
    /// it when it creates the tweens.
    /// </summary>
    int childrenInFrontyard;
    int childrenInOtherRooms;

    /// <summary>
    /// Runner path in local space, from z = 8 near the bus to x = 8; CatmullRom curves through each
    /// point.
    /// </summary>
    Vector3[] pathPoints = {
        new Vector3(0, 0.31f, 8f),
        new Vector3(0, 0.31f, 3.65f),
        new Vector3(1.32f, 0.31f, 0.18f),
        new Vector3(4.73f, 0.31f, -0.5f),
        new Vector3(8, 0.31f, -0.5f)
    };

    public void ShowIntroduction() {
        GameUIManager.instance.ShowGameIntroBars();

        // All tweens below start from this call and are timed by delays: the bus arrives at 3 s,
        // the door opens at 3.3 s and closes between 9 and 9.7 s, the daycare door turns from 90
        // to 0 between 10 and 11 s, and the bus leaves between 10 and 15 s.
        Bus.transform.localPosition = new Vector3(-15.0F, 0f, 11.4f);
        Bus.DOLocalMoveX(-0.8f, 3.0F).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.BusHorn, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        });

        //cierra puerta
        BusDoor.DOLocalMoveZ(-1.65f, 0.3f).SetEase(Ease.OutQuad).SetDelay(3.3f).OnComplete(() =>
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ChildrenPlaying, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        });
        BusDoor.DOLocalMoveX(-0.75f, 0.7f).SetEase(Ease.InOutQuad).SetDelay(3.3f);

        DaycareDoor.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        DaycareDoor.DOLocalRotate(new Vector3(0, 0), 1.0F).SetDelay(10f);

        //se va
        Bus.DOLocalMoveX(28.0F, 5).SetDelay(10).SetEase(Ease.InQuad);
        BusDoor.DOLocalMoveX(0.75f, 0.7f).SetDelay(9.0f).SetEase(Ease.InOutQuad);
        BusDoor.DOLocalMoveZ(-1.47f, 0.3f).SetEase(Ease.InQuad).SetDelay(9.4f);

        // The 12 s camera tween decides when EndIntroduction runs.
        Camera.DOLocalMove(new Vector3(0, 5f, -9.7f), 12f).SetEase(Ease.InOutSine).
            OnComplete(EndIntroduction);

        // Entries start one second apart: delays 4, 5 and 6 s for the three runners (i 0 to 2) and
        // 7 and 8 s for the two walkers.
        float delay = 4;
        for (int i = 0; i < 5; i++) {
            children[numCharacters[i]].Rigidbody.isKinematic = true;
            children[numCharacters[i]].Rigidbody.useGravity = false;
            children[numCharacters[i]].SurfaceCollider.enabled = false;
            children[numCharacters[i]].BetweenInteractablesCollider.enabled = false;
            children[numCharacters[i]].Rigidbody.detectCollisions = false;
            children[numCharacters[i]].InteractableCharacter.CharacterPose.SetMouthVisible( false );
            children[numCharacters[i]].InteractableCharacter.CharacterPose.ShowEyesSmile();

            // Hidden until its tween's OnStart fires after the delay.
            children[numCharacters[i]].gameObject.SetActive( false );

            if (i == 3 || i == 4 ) {
                CharacterEntersWalking( children[numCharacters[i]], delay);
            } else {
                CharacterEntersRunning( children[numCharacters[i]] , delay );
            }

            delay+=1;
        }
            
    }

    void CharacterEntersRunning(Interactable child ,float childDelay) {
        child.transform.localPosition = new Vector3(0, 0.6f, 10f);

        // Takes 4 s along the path while turning the child to follow it, so runners starting at 4,
        // 5 and 6 s arrive at 8, 9 and 10 s.
        child.transform.DOLocalPath(pathPoints, 4, PathType.CatmullRom, PathMode.Full3D, 2, Color.red).
            SetEase(Ease.Linear).
            SetLookAt(0.01f, Vector3.back).
            SetDelay(childDelay).
            OnStart(()=>{
                child.gameObject.SetActive( true );
                child.InteractableCharacter.CharacterPose.ShowAnimation( "Run" );
                child.InteractableCharacter.CharacterPose.ShowEyesSmile();
                child.InteractableCharacter.CharacterPose.SetMouthVisible( true );
            }).
            OnComplete(() => {
                SetChildInRandomRoom(child);

            });
    }
    void CharacterEntersWalking(Interactable child ,float childDelay) {
        child.transform.localPosition = new Vector3(0f, 0.31f, 10f);

        child.InteractableCharacter.CharacterPose.ShowAnimation( "Walk" );
        child.InteractableCharacter.CharacterPose.ShowEyesNormal();
        child.InteractableCharacter.CharacterPose.SetMouthVisible( false );

        // The first walker stops near (x, z) = (-0.2, -2), the second near (0.8, 0.5), so they do
        // not overlap.
        float endZ = -2.0f;
        float endX = -0.2f;
        float timeToGo = 5f;
        if (childrenInFrontyard != 0) {
            endZ = 0.5F;
            endX = 0.8f;
            timeToGo = 4.5f;
        }
        // Z and X are tweened separately with the same delay and length, so the walker moves in a
        // straight line; the Z tween reveals the child and the X tween stops it. The first walker
        // moves from 7 to 12 s, the second from 8 to 12.5 s.
        child.transform.DOLocalMoveZ(endZ, timeToGo).
            SetEase(Ease.Linear).
            SetDelay(childDelay).
            OnStart(()=>{
                child.gameObject.SetActive( true );
            });

        child.transform.DOLocalMoveX(endX, timeToGo).
            SetEase(Ease.Linear).
            SetDelay(childDelay).OnComplete(()=>{
                StopChild( child, 0 );
            });

        childrenInFrontyard += 1;
    }

    private void SetChildInRandomRoom(Interactable child) {
        // The room follows arrival order rather than chance: the first two runners go to different
        // spots in room 1, and any later runner goes to room 2.
        if (childrenInOtherRooms == 0) {
            StopChild( child, 1 );
            // Set after StopChild, because OnCharacterJoined reparents the child to the room,
            // which makes this position room-local.
            child.transform.localPosition = new Vector3(2.73f, 0.305f, 0.45f);

        } else if (childrenInOtherRooms == 1) {
            StopChild( child, 1 );
            child.transform.localPosition = new Vector3(-1.12f, 0.305f, -1.56f);
        } else {
            StopChild( child, 2 );
            child.transform.localPosition = new Vector3(-2.791f, 0.305f, -0.5024f);
        }

        childrenInOtherRooms += 1;
    }

    void StopChild(Interactable child, int numRoom) {
        // Undoes the physics lockdown from ShowIntroduction and clears the rotation left by
        // following the path.
        child.Rigidbody.isKinematic = false;
        child.Rigidbody.useGravity = true;
        child.SurfaceCollider.enabled = true;
        child.BetweenInteractablesCollider.enabled = true;
        child.Rigidbody.detectCollisions = true;
        child.transform.localRotation = Quaternion.identity;

        child.InteractableCharacter.CharacterPose.ShowAnimation( "Idle" );
        child.InteractableCharacter.CharacterPose.ShowEyesNormal();
        child.InteractableCharacter.CharacterPose.SetMouthVisible( false );

        SceneController.instance.GetRoom( numRoom ).OnCharacterJoined( child.InteractableCharacter );
        // The last walkers arrive after the intro has ended, so the dock is brought up to date on each arrival.
        CharacterSelectionDock.OnRoomChanged();
    }

    /// <summary>
    /// Runs from the camera tween's completion. It hides the bars, brings back the dock that Start
    /// hid, switches to Playing and then lets GameDelegate start the game.
    /// </summary>
    void EndIntroduction() {
        GameUIManager.instance.HideGameIntroBars();
        CharacterSelectionDock.slider.ShowDockAfterIntroduction();
        GameManager.instance.SetGameState(GameState.Playing);
        GameDelegate.instance.OnGameStartedAfterIntroduction();
    }

    //
    // Unity events methods
    //
    void Awake() {
        // Child i of CharactersGroup fills slot i; more than five children would exceed the array.
        for (int i = 0; i < CharactersGroup.childCount; i++) {
            children[i] = CharactersGroup.GetChild( i ).gameObject.GetComponent<Interactable>();
        }

        // Shuffle the array in order to put the characters in a random order.
        System.Random rng = new System.Random();
        int n = numCharacters.Length;
        // Fisher-Yates shuffle: each pass swaps the last unshuffled slot with a random slot at or
        // before it. For example, n = 5 picks k from 0 to 4 and swaps it with index 4, then n = 4
        // picks from 0 to 3 for index 3.
        while (n > 1) {
            int k = rng.Next( n-- );
            int temp = numCharacters[n];
            numCharacters[n] = numCharacters[k];
            numCharacters[k] = temp;
        }
    }

    void Start() {
        // The dock stays hidden until EndIntroduction shows it.
        CharacterSelectionDock.slider.HideDockForIntroduction();
    }
}
