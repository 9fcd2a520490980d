/*
 * Forwards each drag phase on this button (begin, move, end) to the assigned dock, so the dock
 * runs the whole gesture.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionButtonTouch : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public CharacterSelectionDock characterSelectionDock;
	/// <summary>
	/// Passed with every forwarded event, so one dock shared by several buttons can tell which
	/// character is being dragged.
	/// </summary>
	public CharacterName characterName;

	#region IBeginDragHandler implementation

	void IBeginDragHandler.OnBeginDrag (PointerEventData eventData)
	{
		characterSelectionDock.OnDragBeginOnButton (eventData, characterName);
	}

	#endregion

	#region IDragHandler implementation

	void IDragHandler.OnDrag (PointerEventData eventData)
	{
		characterSelectionDock.OnDragOnButton (eventData, characterName);
	}

	#endregion

	#region IEndDragHandler implementation

	void IEndDragHandler.OnEndDrag (PointerEventData eventData)
	{
		characterSelectionDock.OnDragEndOnButton (eventData, characterName);
	}

	#endregion
}
