/*
 * Holds the scene's audio clips in one singleton so other scripts reach them through
 * SceneSound.instance. The Header and Space attributes only group the fields in the Unity
 * inspector.
 */
using UnityEngine;

public class SceneSound : Singleton<SceneSound>
{
    [Header("UI Sounds")]
    public AudioClip GenericButton;
    public AudioClip OpenWindow;
    public AudioClip CloseWindow;
    public AudioClip ParentalGateRightButton;
    public AudioClip ParentalGateWrongButton;
    public AudioClip ParentalGateSuccess;
    public AudioClip ChangeRoom;
    public AudioClip MoreApps;

    [Header("Child Sounds")]
    public AudioClip[] KidNormalSounds;
    public AudioClip KidHappy;
    public AudioClip KidDrinking;
    public AudioClip KidEating;
    public AudioClip KidSleeping;

    [Header("Common Sounds")]
    public AudioClip OpenDoor;
    public AudioClip CloseDoor;
    public AudioClip OnTapSound;
    public AudioClip OnSuccess;
    public AudioClip OnCharacterCaptured;
    /// <summary>
    /// BalloonReceiver plays this when it reveals the next balloon.
    /// </summary>
    public AudioClip OnSmoke;
    /// <summary>
    /// BalloonDispenserDragAndDrop plays this when a balloon is pulled from the dispenser.
    /// </summary>
    public AudioClip OnDrag;
    public AudioClip OnDrop;

    [Space(10)]
    [Header(" ----- Sprecialiced Sounds ----- ")]

    [Space(6)]
    [Header(" Room 1 - Frontyard")]
    public AudioClip OnWaterCharacter;
    public AudioClip OnBucketRefilling;
    public AudioClip OnTreeTremble;
    public AudioClip OnBirdAppears;
    public AudioClip OnWateringPlants;
    public AudioClip BusHorn;
    public AudioClip ChildrenPlaying;

    [Space(6)]
    [Header(" Room 2 - Playground")]
    public AudioClip OnTrainStarted;
    public AudioClip OnMagicWandTouched;
    public AudioClip OnRobotEnabled;
    public AudioClip OnSkateRolling;

    [Space(6)]
    [Header(" Room 3 - Kitchen")]
    public AudioClip OnLiquidRefill;
    public AudioClip OnFoodRefill;
    public AudioClip JarRefill;
    public AudioClip OnFaucetTap;
    public AudioClip OnOvenFinished;

    /// <summary>
    /// The room headers count from 1, while SceneController indexes rooms from 0, so the theatre,
    /// room 3 there, is listed as Room 4.
    /// </summary>
    [Space(6)]
    [Header(" Room 4 - Theatre")]
    public AudioClip OnTheatreOpen;

    [Space(6)]
    [Header(" Room 5 - Bedroom")]
    public AudioClip OnTapMobile;
    public AudioClip OnTapAlarmClock;
    public AudioClip BedRocking;

    [Space(6)]
    [Header(" Room 6 - Bathroom")]
    public AudioClip OnTapSoap;
    public AudioClip ToiletFlush;

    [Space(6)]
    [Header(" Room 7 - Backyard")]
    public AudioClip FrogRibbit;
}
