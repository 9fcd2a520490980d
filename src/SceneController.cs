/*
 * Coordinates eight rooms laid along the camera's x axis, the ambient and glow lighting, the
 * background music and the theatre instruments. ChangeRoom pauses the game, tweens the camera to
 * the new room and restores that room's stored light and glow. It also switches the instruments on
 * or off for room 3. Background tracks rotate through PlayMusic rescheduling itself with Invoke.
 * While any instrument is worn, the music is paused and five looping channels play, each audible
 * only while its instrument is worn.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using ZenraNia;

public class SceneController : Singleton<SceneController>
{
    public RoomController[] RoomList = new RoomController[8];
    public CharacterSelectionDock CharacterSelection;

    public AudioClip[] Musics;
    public AudioClip[] TheatreInstruments;

    public MeshRenderer Glow;
    public MeshRenderer[] CurtainsGlow = new MeshRenderer[3];

    /// <summary>
    /// Room n sits at camera x = 9.5 × n, so room 3 is at 28.5.
    /// </summary>
    const float roomDistance = 9.5f;

    Character[] characterPool = new Character[5];
    Material glowMaterial;
    int actualRoom;
    int previousRoom;
    /// <summary>
    /// Counts worn instruments; the instrument channels play while it is above zero.
    /// </summary>
    int actualPlayingInstruments = 0;
    Introduction introduction;

    bool isPlayingTheatreInstruments = false;
    float lastPlayingTimestamp;
    AudioSource[] theatreInstrumentsSources;
    AudioSource backgroundMusic;
    int actualMusicNumber;

    public RoomController GetActualRoom()
    {
        return RoomList[actualRoom];
    }

    public RoomController GetRoom(int roomNumber)
    {
        return RoomList[roomNumber];
    }

    public int GetActualRoomNumber()
    {
        return actualRoom;
    }

    /// <summary>
    /// Storing the value on the room lets ChangeRoom fade back to it when that room is entered
    /// again.
    /// </summary>
    public void SetActualRoomLight(float newIntensityValue)
    {
        RenderSettings.ambientIntensity = newIntensityValue;
        RenderSettings.ambientLight = new Color(newIntensityValue, newIntensityValue, newIntensityValue);
        RoomList[actualRoom].RoomLightIntensity = newIntensityValue;
    }

    public void ChangeRoom(int roomDelta)
    {
        // Posts the time for the room being left before the bounds check, so even a refused move
        // restarts the count.
        SavePlayingTimeAnalytics();

        int newRoom = actualRoom + roomDelta;
        // Only rooms 0 to 7 exist, and moves outside that range are ignored.
        if (newRoom > 7 || newRoom < 0)
            return;

        // Entering room 3 with instruments worn restarts them, and any other room stops them.
        if(newRoom == 3 && isPlayingTheatreInstruments)
        {
            SetInstrumentsActive(true);
        }
        else if(newRoom != 3 && isPlayingTheatreInstruments)
        {
            SetInstrumentsActive(false);
        }

        previousRoom = actualRoom;
        actualRoom = newRoom;
        RoomList[actualRoom].OnRoomEntered();
        // The game is paused for the camera move. The completion callback sets Playing again only
        // if the state is still Paused, so any other state set during the move is kept.
        GameManager.instance.SetGameState(GameState.Paused);

        DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, new Color(RoomList[actualRoom].RoomLightIntensity, RoomList[actualRoom].RoomLightIntensity, RoomList[actualRoom].RoomLightIntensity), 1.0f).SetEase(Ease.OutQuad);
        SetGlowLight();
        Camera.main.transform.DOLocalMoveX(roomDistance * newRoom, 1.0f, false).SetEase(Ease.OutQuad).OnComplete(() => {
            // The previous room is exited only once the camera has arrived.
            RoomList[previousRoom].OnRoomExited();
            CharacterSelection.OnRoomChanged();

            if(GameManager.instance.gameState == GameState.Paused)
            {
                GameManager.instance.SetGameState(GameState.Playing);
            }
        });

        CharacterSelection.slider.CloseDock(false);
    }

    public void InstrumentWeared(MusicInstruments instrument)
    {
        // The first worn instrument starts all five channels together and muted, so the layers
        // stay in step and only the worn ones are heard.
        if(actualPlayingInstruments <= 0)
        {
            isPlayingTheatreInstruments = true;
            SetInstrumentsActive(true);

            for(int i=0; i < 5; i++)
            {
                theatreInstrumentsSources[i].volume = 0;
            }
        }

        switch(instrument)
        {
            case MusicInstruments.DRUM:
                theatreInstrumentsSources[0].volume = 1;
                break;
            case MusicInstruments.GUITAR:
                theatreInstrumentsSources[1].volume = 1;
                break;
            case MusicInstruments.KEYBOARD:
                theatreInstrumentsSources[2].volume = 1;
                break;
            case MusicInstruments.TAMBOURINE:
                theatreInstrumentsSources[3].volume = 1;
                break;
            case MusicInstruments.TRUMPET:
                theatreInstrumentsSources[4].volume = 1;
                break;
        }

        actualPlayingInstruments++;
    }

    public void InstrumentReleased(MusicInstruments instrument)
    {
        actualPlayingInstruments--;

        // The last release stops every channel and brings the background music back. The switch
        // below then mutes this instrument's channel for the next start.
        if(actualPlayingInstruments <= 0)
        {
            isPlayingTheatreInstruments = false;
            SetInstrumentsActive(false);
        }

        switch (instrument)
        {
            case MusicInstruments.DRUM:
                theatreInstrumentsSources[0].volume = 0;
                break;
            case MusicInstruments.GUITAR:
                theatreInstrumentsSources[1].volume = 0;
                break;
            case MusicInstruments.KEYBOARD:
                theatreInstrumentsSources[2].volume = 0;
                break;
            case MusicInstruments.TAMBOURINE:
                theatreInstrumentsSources[3].volume = 0;
                break;
            case MusicInstruments.TRUMPET:
                theatreInstrumentsSources[4].volume = 0;
                break;
        }
    }

    public void SetInstrumentsActive(bool isPlaying)
    {
        if (isPlaying)
        {
            // The music fades over 0.3 s and then pauses, keeping its position. The scheduled next
            // track is cancelled so it can't start under the instruments.
            backgroundMusic.DOFade(0,0.30f).OnComplete(backgroundMusic.Pause);
            CancelInvoke("PlayMusic");

            for (int i = 0; i < 5; i++)
            {
                // Each channel restarts through PlayClip, and a channel that was muted before
                // stays muted afterwards.
                bool volumeWasZero = theatreInstrumentsSources[i].volume == 0;
                GameManager.instance.soundKit.PlayClip(TheatreInstruments[i], theatreInstrumentsSources[i]);
                if (volumeWasZero)
                {
                    theatreInstrumentsSources[i].volume = 0;
                }
                theatreInstrumentsSources[i].loop = true;
            }
        }
        else
        {
            backgroundMusic.UnPause();
            backgroundMusic.DOFade(1, 0.30f);
            // Reschedules the next track for the time left in the current one: a 120 s clip paused
            // at 45 s changes in 75 s.
            Invoke("PlayMusic", Musics[actualMusicNumber].length - backgroundMusic.time);

            for (int i = 0; i < 5; i++)
            {
                theatreInstrumentsSources[i].Stop();
            }
        }
    }

    public void ChangeMusic(int newMusic)
    { 
        // Fades out over 0.5 s, then stops, resets the volume to 1 and lets PlayMusic start the
        // next track in the rotation.
        backgroundMusic.DOFade(0, 0.50f).OnComplete(() =>
        {
            backgroundMusic.Stop();
            backgroundMusic.volume = 1;

            PlayMusic();
        });
    }

    public void OnTapBedroomMobile(bool isActive)
    {
    }

    public Character GetCharacterFromPool(int characterNum)
    {
        return characterPool[characterNum];
    }

    public void StartCountingTime()
    {
        lastPlayingTimestamp = Time.time;
    }

    void SavePlayingTimeAnalytics()
    {
        // Seconds since the last mark; the mark is then reset so the next post covers only the
        // next stay.
        float timeDiff = Time.time - lastPlayingTimestamp;
        lastPlayingTimestamp = Time.time;
        GameManager.instance.analyticsKit.Post("TimeSpentInRoom", new Dictionary<string, object> { {"RoomNumber", actualRoom.ToString()}, { "TimeSpent", timeDiff } });
    }

    void SetGlowLight()
    {
        Color glowColor = glowMaterial.GetColor("_TintColor");
        float intensityValue = 0;

        // Only rooms 1, 2 and 4 get glow, with alpha (0.9 - light) × 1.2; light 0.5 gives 0.48.
        // Other rooms fade the glow to 0 over one second.
        if (actualRoom == 1 || actualRoom == 2 || actualRoom == 4)
        {
            intensityValue = (0.9f - RoomList[actualRoom].RoomLightIntensity) * 1.2f;
        }

        // The tween reads the current alpha from the material but writes the RGB captured when the
        // call began.
        DOTween.To(() => glowMaterial.GetColor("_TintColor").a, x => glowMaterial.SetColor("_TintColor", new Color(glowColor.r, glowColor.g, glowColor.b, glowColor.a = x)), intensityValue, 1.0f).SetEase(Ease.InOutQuad);
    }

    void PlayMusic()
    {
        actualMusicNumber++;
        // Cycles through tracks 0, 1 and 2; Start sets the index to -1 so the first track is 0.
        // Musics needs at least three clips.
        if(actualMusicNumber >= 3)
        {
            actualMusicNumber = 0;
        }

        backgroundMusic = GameManager.instance.soundKit.PlayClip(Musics[actualMusicNumber], SoundKitChannel.MUSIC_CHANNEL);
        // Cancelling first keeps a single pending call, whether PlayMusic came from Invoke, Start
        // or ChangeMusic.
        CancelInvoke("PlayMusic");
        Invoke("PlayMusic", Musics[actualMusicNumber].length);
    }

    void Start()
    {
        glowMaterial = Glow.sharedMaterial;
        actualMusicNumber = -1;
        PlayMusic();

        // Rooms 1 to 6 get OnRoomExited at start; room 0, the starting room, does not.
        for(int i=1; i < 7; i++)
        {
            RoomList[i].OnRoomExited();
        }

        // Creates five channels, one per instrument, which InstrumentWeared and
        // SetInstrumentsActive index into.
        theatreInstrumentsSources = new AudioSource[5];
        for (int i = 0; i < 5; i++)
        {
            theatreInstrumentsSources[i] = GameManager.instance.soundKit.CreateEmptyChannel();
        }
    }

}

/// <summary>
/// In the order of the theatre's instrument channels (TheatreInstruments 0 to 4).
/// </summary>
public enum MusicInstruments { DRUM, GUITAR, KEYBOARD, TAMBOURINE, TRUMPET };
