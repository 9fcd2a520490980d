/*
 * Slides the dock vertically between a collapsed height of 0 and an expanded height of 0.83,
 * either by dragging or by tapping. While dragging, deltaY follows the finger without a limit, and
 * the dock itself is clamped to the range. Overshooting the range squashes the dragger handle and,
 * past a threshold, ends the drag. At the end, the net direction decides between OpenDock and
 * CloseDock, which also show or hide the buttons. When no drag or tap is settling, Update plays an
 * idle wobble on the handle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionDockSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
	public CharacterSelectionDock selectionDock;
	public Transform dockTransform;
	public Transform dragger;

	public bool dockOpened;

	/// <summary>
	/// Local y of the dock when open; collapsedPosition is its y when closed.
	/// </summary>
	float expandedPosition = 0.83f;
	float deltaTouchPosition = 0f;
	float lastTouchPosition = 0f;
	float collapsedPosition = 0f;	
	/// <summary>
	/// The unclamped dock height the finger implies; touchStart keeps its value at the start of the
	/// drag.
	/// </summary>
	float deltaY = 0f;
	float touchStart = 0f;
	/// <summary>
	/// Set by drags and taps; while true, Update leaves the handle's scale to the tweens.
	/// </summary>
	bool isDragging = false;

	public void OnBeginDrag(PointerEventData eventData)
	{
		isDragging = true;

		float distance = (eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z);
		Vector3 touchTo3d = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, distance));

		deltaY = dockTransform.localPosition.y;
		touchStart = deltaY;
		deltaTouchPosition = touchTo3d.y;
		lastTouchPosition = touchTo3d.y;
    }
		
	public void OnDrag(PointerEventData eventData)
	{
		isDragging = true;

		float distance = (eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z);
		Vector3 touchTo3d = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, distance));
		deltaTouchPosition = touchTo3d.y - lastTouchPosition;
		lastTouchPosition = touchTo3d.y;

		// Adds this event's vertical movement to the running height.
		deltaY = deltaY + deltaTouchPosition;
		
		float newY = deltaY;
		float outBounds = 0f;

		if (newY < collapsedPosition)
		{
			newY = collapsedPosition;
			// Below the closed height, half the overshoot becomes squash; once it passes 1 (deltaY
			// below −2) the drag ends early and pointerDrag is cleared so no further drag events
			// arrive.
			outBounds = Mathf.Abs(deltaY * 0.5f);
			if (outBounds > 1f)
			{
				ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
				eventData.pointerDrag = null;
			}
		}
		else if (newY > expandedPosition)
		{
			newY = expandedPosition;
			// Above the open height this is negative: deltaY 1.0 gives −0.17. Below −0.35 (deltaY
			// above 1.18) the drag ends early.
			outBounds = expandedPosition - Mathf.Abs(deltaY);
			if (outBounds < -0.35f)
			{
				ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
				eventData.pointerDrag = null;
			}
		}

		dockTransform.localPosition = new Vector3(0, newY, 0);
		// A positive overshoot makes the handle wider and flatter (0.4 gives 1.4 × 0.8), and a
		// negative one makes it narrower and taller.
		dragger.localScale = new Vector3((1f + outBounds), (1f - outBounds * 0.5f), 1f);
    }

	public void OnEndDrag(PointerEventData eventData)
	{
		// A net upward drag opens the dock; no movement or a downward one closes it.
		if (touchStart < deltaY)
		{
			OpenDock();
		}
		else
		{
			CloseDock();
		}
		// isDragging stays true until the elastic settle ends, so the idle wobble does not fight
		// the tween.
		dragger.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(()=>isDragging = false);
    }

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!eventData.dragging)
		{
			// The idle wobble pauses until the squash settles, as after a drag.
			isDragging = true;
			if (dockOpened)
			{
				CloseDock();
				dragger.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.1f);
			}
			else
			{
				OpenDock();
				dragger.DOScale(new Vector3(1.2f, 0.8f, 1f), 0.1f);
			}
			dragger.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).SetDelay(0.15f).OnComplete(()=>isDragging = false);
		}
	}
	
	void OpenDock()
	{
		// The guard keeps repeated calls from replaying the show, the move and the sound.
		if (!dockOpened)
		{
            selectionDock.Show();
            dockOpened = true;
			dockTransform.DOLocalMoveY(expandedPosition, 0.5f).SetEase(Ease.OutExpo);
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.OpenWindow, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }
	}

	public void CloseDock(bool shouldPlaySound = true)
	{
		if (dockOpened)
		{
            selectionDock.Hide();

            dockOpened = false;
			
			dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo);
			if (shouldPlaySound)
			{
				GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateWrongButton, ZenraNia.SoundKitChannel.SFX_CHANNEL);
			}
        }
    }

	public void HideDockForIntroduction()
    {
		// Puts the dock 0.5 units below its closed height, out of view, without changing
		// dockOpened.
		dockTransform.localPosition = new Vector3(dockTransform.localPosition.x, -0.5f, dockTransform.localPosition.z);
    }

	public void ShowDockAfterIntroduction()
    {
		// Marks the dock closed without calling Hide, then raises it to the closed height after a
		// 0.5 s delay.
		dockOpened = false;
		dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f);
	}

	void Update()
	{
		if (!isDragging)
		{
			// Wobbles the handle by 2 % at 6 rad/s, about one cycle per 1.05 s, with x and y out
			// of phase.
			float scaleX = 1f + (0.02f * Mathf.Cos(6f * Time.time));
			float scaleY = 1f + (0.02f * Mathf.Sin(6f * Time.time));
			dragger.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		}
	}

}
