/*
 * Represents one room. Its view is shown only while it is the current room, and its ambient audio
 * sources fade in and out with it. Characters that join are reparented under the room and recorded
 * in RoomCharacters.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RoomController : MonoBehaviour {

    //
    // Properties
    //
    public Transform RoomView;
    public int RoomNumber;
    public float RoomLightIntensity = 1f;

    public List<Character> RoomCharacters = new List<Character>();
    public List<AudioSource> RoomAudioSources = new List<AudioSource>();

    //
    // Public methods
    //
    public void OnRoomEntered() {
        RoomView.gameObject.SetActive(true);
        foreach(var source in RoomAudioSources) {
            // Fades in over 0.5 s; on exit the view is hidden at once while the sound fades out.
            source.DOFade(1, 0.5f);
        }
    }
    public void OnRoomExited() {
        RoomView.gameObject.SetActive(false);
        foreach (var source in RoomAudioSources) {
            source.DOFade(0, 0.5f);
        }
    }

    public void AddAudioSource(AudioSource source) {
        RoomAudioSources.Add(source);
    }

    public void RemoveAudioSource(AudioSource source) {
        RoomAudioSources.Remove(source);
    }

    public void OnCharacterJoined(Character character) {
        // SetParent keeps the world position, so callers may set a room-local position afterwards.
        character.transform.SetParent(transform);
        character.ActualRoomNumber = this.RoomNumber;
        RoomCharacters.Add(character);
    }

    public void OnCharacterLeft(Character character) {
        // Only removes the list entry; the character's parent and ActualRoomNumber are left
        // unchanged.
        RoomCharacters.Remove(character);
    }

    //
    // Unity event methods
    //

    void Start() {
        // Every room except the current one starts with its view hidden.
        if (SceneController.instance.GetActualRoom() != this) {
            RoomView.gameObject.SetActive(false);
        }
    }
}
