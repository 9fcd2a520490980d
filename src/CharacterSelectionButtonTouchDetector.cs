using UnityEngine;
using UnityEngine.EventSystems;

//trigger the dock actions
public class CharacterSelectionButtonTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public CharacterSelectionDock dock;

    private CharacterSelectionButton button;

    //the drag beggins in this button
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // The dock gets every drag phase tagged with the character this button shows.
        dock.OnDragBeginOnButton(eventData, button.showingCharacter);
    }

    //this button is being dragged
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        dock.OnDragOnButton(eventData, button.showingCharacter);
    }

    //the drag ends on this button
    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        dock.OnDragEndOnButton(eventData, button.showingCharacter);
    }

    void Awake()
    {
        // The detector is a child of the button it reports for.
        button = GetComponentInParent<CharacterSelectionButton>();
    }
}
