/*
 * Base class for items that react while dragged over a character, when dragged off it and when
 * dropped on it.
 */
using UnityEngine;

public abstract class InteractableWithCharacter : MonoBehaviour {

    //
    // Public methods
    //
    public abstract void OnDraggingOverCharacter(Character character);
    public abstract void OnDraggingExitCharacter(Character character);
    public abstract void OnReleasedOnCharacter(Character character);
}
