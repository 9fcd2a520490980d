/*
 * Manages a dock of character buttons. Each button stands for a character who is not in the
 * current room, and a button can be dragged upward to pull that character into the room.
 * UpdateActiveButtons rebuilds activeButtons from characterSelectionButtons. SetActiveButtons and
 * ReorderButtons then lay the buttons out in a centred row 0.7 units apart, and ReorderButtons
 * also clamps the scroll of charactersGroup. A drag keeps its state in actualButton,
 * canPullCharacter and the three touch vectors across OnDragBeginOnButton, OnDragOnButton and
 * OnDragEndOnButton, called in that order. AddCharacterToDock returns a character's button to the
 * row and tells the current room that the character left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionDock : MonoBehaviour
{
    [Header("Characters")]
    public Character Neil;
    public Character Mia;
    public Character Gus;
    public Character Coco;
    public Character Matt;
	
	[Header("Characters Buttons")]
    public CharacterSelectionButton NeilButton;
    public CharacterSelectionButton MiaButton;
    public CharacterSelectionButton GusButton;
    public CharacterSelectionButton CocoButton;
    public CharacterSelectionButton MattButton;

	public Transform charactersGroup;
	public CharacterSelectionDockSlider slider;
	public BoxCollider characterDetector;
	public Transform dockButton;
	public Transform bottomRightAnchor;
	public Transform bottomAnchor;

	/// <summary>
	/// Every button the dock can show, filled in from outside the Inspector; activeButtons is
	/// rebuilt from it in this order.
	/// </summary>
	[HideInInspector] public List<CharacterSelectionButton> characterSelectionButtons = new List<CharacterSelectionButton>();
	private List<CharacterSelectionButton> activeButtons = new List<CharacterSelectionButton>();

	/// <summary>
	/// The button of the current drag, or the last one added by AddCharacterToDock;
	/// OnDragEndOnButton sets it back to null, and the drag handlers return early while it is null.
	/// </summary>
	private CharacterSelectionButton actualButton;
	private Character actualCharacter;
	Vector3 startingTouchPosition = Vector3.zero;
	/// <summary>
	/// Holds an absolute point right after OnDragBeginOnButton, then the per-event movement once
	/// OnDragOnButton runs.
	/// </summary>
	Vector3 deltaTouchPosition = Vector3.zero;
	Vector3 lastTouchPosition = Vector3.zero;
	private Tweener scrollTweener;
	private Tweener pullTweener;

	Vector2 screenSize = Vector2.zero;
	float maxScrollDist = 0f;
	float halfWidth = 0f;

	/// <summary>
	/// True from the start of a drag until CancelCharacterPull runs; only while it is set does the
	/// button follow the finger and can a pull fire.
	/// </summary>
	bool canPullCharacter = false;

	public void ShowCharacterSelectionDock ()
	{
		SetActiveButtons();
		for (int c = 0; c < activeButtons.Count; c++)
		{
			// The pop is delayed by the button's distance from the centre, so the middle button
			// pops first; a button at x = 0.7 waits 0.105 s.
			activeButtons[c].Pop(Mathf.Abs(activeButtons[c].transform.localPosition.x) * 0.15f);
		}

		// Resets the horizontal scroll so the row starts centred.
		charactersGroup.localPosition = new Vector3(0f, charactersGroup.localPosition.y, charactersGroup.localPosition.z);
	}
	
	public void Show ()
	{
		SetActiveButtons();
		for (int c = 0; c < activeButtons.Count; c++)
		{
			activeButtons[c].Pop(Mathf.Abs(activeButtons[c].transform.localPosition.x) * 0.15f);
		}

		charactersGroup.localPosition = new Vector3(0f, charactersGroup.localPosition.y, charactersGroup.localPosition.z);
	}

	public void Hide ()
	{
		for (int c = 0; c < activeButtons.Count; c++)
		{
			activeButtons[c].GoDown(); 
		}
	}

    public void OnDragBeginOnButton(PointerEventData eventData, CharacterName characterName)
    {
		// Converts the touch to world space at the depth of the raycast hit, so finger movement is
		// measured in the same units as button positions.
		float distance = (eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z);
		Vector3 touchTo3d = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, distance));

		startingTouchPosition = touchTo3d;
		deltaTouchPosition = startingTouchPosition;
		lastTouchPosition = deltaTouchPosition;

		switch (characterName)
		{
			case CharacterName.COCO: actualButton = CocoButton; break;
			case CharacterName.NEIL: actualButton = NeilButton; break;
			case CharacterName.GUS: actualButton = GusButton; break;
			case CharacterName.MIA: actualButton = MiaButton; break;
			case CharacterName.MATT: actualButton = MattButton; break;
		}

		// Arms the pull; a later sideways move or the end of the drag disarms it.
		canPullCharacter = true;
    }

	public void OnDragOnButton(PointerEventData eventData, CharacterName characterName)
	{
		if (actualButton == null)
		{
			return;
		}

		float distance = (eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z);
		Vector3 touchTo3d = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, distance));
		// Keeps deltaTouchPosition as movement since the last event rather than since the press.
		deltaTouchPosition = touchTo3d - lastTouchPosition;
		lastTouchPosition = touchTo3d;
		
		if (canPullCharacter)
		{
			Vector3 buttonNewPosition = actualButton.view.transform.localPosition;
			// Pushing the button down below its rest height posY moves it only a tenth as far as
			// the finger, so it resists going under the dock.
			if (buttonNewPosition.y < actualButton.posY && deltaTouchPosition.y < 0 || (startingTouchPosition.y - deltaTouchPosition.y) < -100f)
			{
				buttonNewPosition.y += (deltaTouchPosition.y * 0.1f);
			}
			else
			{
				buttonNewPosition.y += deltaTouchPosition.y;
			}
			
			actualButton.view.transform.localPosition = buttonNewPosition;

			// Screen y grows upward, so this fires once the finger is more than 100 pixels above
			// where the press began.
			if (eventData.pressPosition.y - eventData.position.y < -100)
			{
				PullCharacterFromDock(eventData, characterName);
			}
			else if (Mathf.Abs(startingTouchPosition.x - touchTo3d.x) > 1.1f)
			{
				// A sideways move of more than 1.1 world units from the start drops the pull and
				// springs the button back to its rest height.
				CancelCharacterPull();
			}
		}
	}

    public void OnDragEndOnButton(PointerEventData eventData, CharacterName characterName)
    {
		if (actualButton == null)
		{
			return;
		}

		// Springs the button back if it was not pulled, and clears the drag so that stray drag
		// events are ignored.
		CancelCharacterPull();
		actualButton = null;
    }

	void CancelCharacterPull ()
	{
		if (canPullCharacter)
		{
			canPullCharacter = false;
			// Kills any running spring first, so two tweens never drive the same button.
			if (pullTweener != null)
			{
				pullTweener.Kill();
				pullTweener = null;
			}
			pullTweener = actualButton.view.transform.DOLocalMoveY(actualButton.posY, 0.3f).SetEase(Ease.OutBack);	
		}
	}

	public void SetButtonAtPosition(CharacterSelectionButton button, int position)
	{
		button.positionInDock = position;
		// Centres the row: for 3 buttons startPos is −0.7, giving x = −0.7, 0 and 0.7.
		float startPos = (activeButtons.Count-1) * -0.35f;
		button.transform.localPosition = new Vector3(startPos + (position * 0.7f), button.transform.localPosition.y, button.transform.localPosition.z);
	}

	public void AddCharacterToDock(CharacterName characterName)
    {
		Character character = null;
		switch (characterName)
		{
			case CharacterName.COCO:
				actualButton = CocoButton;
				character = Coco;
				break;
			case CharacterName.NEIL:
				actualButton = NeilButton;
				character = Neil;
				break;
			case CharacterName.GUS:
				actualButton = GusButton;
				character = Gus;
				break;
			case CharacterName.MIA:
				actualButton = MiaButton;
				character = Mia;
				break;
			case CharacterName.MATT:
				actualButton = MattButton;
				character = Matt;
				break;
		}

		// Uses the count before the add, so the new slot is the last one; ReorderButtons then
		// recentres the whole row for the new count.
		SetButtonAtPosition(actualButton, activeButtons.Count);
		actualButton.SetButtonEnabled(true);

		// The button is added at the end, so until the next UpdateActiveButtons the row keeps the
		// order of arrival.
		activeButtons.Add(actualButton);
		ReorderButtons();

		// Grows the button from 0.7 to full size with an overshoot.
		actualButton.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		actualButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

		actualButton.Pop(0f);
		// The room is told only after the button is back in the dock.
		SceneController.instance.GetActualRoom().OnCharacterLeft(character);
	}

	public void HideCharacterSelectionDock()
    {
		for (int c = 0; c < activeButtons.Count; c++)
		{
			activeButtons[c].GoDown();
		}
	}

    public void OnRoomChanged()
    {
		// Disables every button, then re-enables only those whose character is absent from the new
		// room.
		foreach (var button in characterSelectionButtons)
		{
			button.SetButtonEnabled(false);
		}
		SetActiveButtons();
    }
	private void PullCharacterFromDock(PointerEventData eventData, CharacterName characterName)
	{
		switch (characterName)
		{
			case CharacterName.COCO:
				actualCharacter = Coco; actualButton = CocoButton;
				break;
			case CharacterName.NEIL:
				actualCharacter = Neil; actualButton = NeilButton;
				break;
			case CharacterName.GUS:
				actualCharacter = Gus; actualButton = GusButton;
				break;
			case CharacterName.MIA:
				actualCharacter = Mia; actualButton = MiaButton;
				break;
			case CharacterName.MATT:
				actualCharacter = Matt; actualButton = MattButton;
				break;
		}
		// Turns the character on, in its idle pose, and takes it out of the dock's control before
		// placing it in the room.
		actualCharacter.DisableInteractablesTouchDetectors();
		actualButton.SetButtonEnabled(false);
		actualCharacter.gameObject.SetActive(true);
		actualCharacter.CharacterPose.ShowAnimation("Idle");
		actualCharacter.ReleaseWearables(true);

		// Parks the character at the room's origin and parents it there, so it belongs to the
		// current room before the touch is handed over.
		Vector3 charPosition = SceneController.instance.GetActualRoom().transform.position;
		charPosition.z = .2f;

		actualCharacter.transform.position = charPosition;
		actualCharacter.transform.SetParent(SceneController.instance.GetActualRoom().transform);

		// Hands the ongoing touch to the character's own collider, so the same finger keeps
		// dragging the character.
		InteractableDragAndDrop.TransferTouch(eventData, actualCharacter.GetComponent<Interactable>().TouchCollider.gameObject);
		actualCharacter.MoveToNewRoom(SceneController.instance.GetActualRoomNumber());

		// Depth band in front of the camera: from 5.7 to 11.2 units past the camera's z.
		float nearestPosition = Camera.main.transform.position.z + 9.7f -4;
		float furthestPosition = Camera.main.transform.position.z + 9.7f + 1.5f; 
		float newZ = Mathf.Clamp(actualButton.transform.position.z, nearestPosition, furthestPosition);
		// The character is placed along the finger's ray, at the distance from the camera of a
		// point 7 units above the button, with its z first clamped into the band.
		float posCampDist = Vector3.Distance(new Vector3(actualButton.transform.position.x, actualButton.transform.position.y + 7.0f, newZ), Camera.main.transform.position);

		var posRay = Camera.main.ScreenPointToRay(eventData.position);
		var newPosInCamView = posRay.GetPoint(posCampDist);
		
		EffectsController.instance.ShowSmokeParticles(eventData.position);

		// Keeps the character at a height from 0.4 to 1.0 and inside the depth band, wherever the
		// finger is.
		newPosInCamView.y = Mathf.Clamp(newPosInCamView.y, 0.4f, 1.0f);
		newPosInCamView.z = Mathf.Clamp(newPosInCamView.z, nearestPosition, furthestPosition);

		actualCharacter.transform.position = newPosInCamView;

		// Rebuilds the row, so a button whose character now counts as being in the room drops out,
		// and the rest close the gap.
		UpdateActiveButtons();
		ReorderButtons();
	}

	private void SetActiveButtons()
    {
		// Unlike ReorderButtons, this snaps every button into place at once with no tween.
		UpdateActiveButtons();

		var i = 0;
		float startPos = (activeButtons.Count-1) * -0.35f;
		foreach (var button in activeButtons)
		{
			button.SetButtonEnabled(true);
			button.transform.localPosition = new Vector3(startPos + (i * 0.7f), button.transform.localPosition.y, button.transform.localPosition.z);
			i++;
		}
	}

	private void UpdateActiveButtons()
	{
		activeButtons.Clear();

		foreach (var button in characterSelectionButtons)
		{
			// A button is listed only when its character is not in the current room.
			if (!button.CheckIfCharacterIsInActualRoom())
			{
				activeButtons.Add(button);
			}
		}

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].positionInDock = i;
		}
	}

	private void ReorderButtons()
	{
		float startPos = (activeButtons.Count-1) * -0.35f;
		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].positionInDock = i;
			// A button that is still animating is snapped into place with y and z at 0; the others
			// slide along x for 0.2 s.
			if (activeButtons[i].isAnimating)
			{
				activeButtons[i].transform.localPosition = new Vector3(startPos + (i * 0.7f), 0f, 0f);
			}
			else
			{
				activeButtons[i].transform.DOLocalMoveX(startPos + (i * 0.7f), 0.2f).SetEase(Ease.OutExpo);
			}
		}

		// The row's half-width plus half a gap, minus halfWidth: with 5 buttons and halfWidth 1.2
		// this is 2.1 − 1.2 = 0.9. At zero or below the row fits on screen and no clamp applies.
		maxScrollDist = ((activeButtons.Count+1) * 0.35f - halfWidth);
		if (charactersGroup.localPosition.x < -maxScrollDist && maxScrollDist > 0f)
		{
			scrollTweener = charactersGroup.DOLocalMoveX(-maxScrollDist, 0.2f).SetEase(Ease.OutExpo);
		}
		else if (charactersGroup.localPosition.x > maxScrollDist && maxScrollDist > 0f)
		{
			scrollTweener = charactersGroup.DOLocalMoveX(maxScrollDist, 0.2f).SetEase(Ease.OutExpo);
		}
	}

	private IEnumerator ShowCharacterIdleAnimation()
	{
		yield return new WaitForSeconds(0.01f);
	}

	private IEnumerator EnableTouchDetectors()
    {
		// Runs only as a coroutine; after 0.3 s it turns the component of every button back on.
		yield return new WaitForSeconds(0.3f);

		foreach(var button in characterSelectionButtons)
		{
			button.enabled = true;
		}
	}

	private void CreateCharacterButtons(bool userBoughtFullVersion = false)
	{
		foreach (var button in characterSelectionButtons)
		{
			button.gameObject.SetActive(true);
		}
	}

	void Start ()
	{
		// Buttons must be active before SetActiveButtons asks each one whether its character is in
		// the room.
		CreateCharacterButtons();
		screenSize = new Vector2(Screen.width, Screen.height);

		SetActiveButtons();

		// Places the anchor at the bottom-right corner of the view, 5.5 units in front of the
		// camera; its local x becomes halfWidth, which ReorderButtons uses to clamp the scroll.
		bottomRightAnchor.position = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 0f, 5.5f));
		halfWidth = bottomRightAnchor.localPosition.x;

		bottomAnchor.localPosition = new Vector3(0f, bottomRightAnchor.localPosition.y, 5.5f);

		// Puts the dock button 0.5 units in from the right edge.
		dockButton.localPosition = new Vector3(halfWidth - 0.5f, -0.07f, 0f);
	}
}
