using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

// InteractableDragAndDrop script
// 	Checks for the firsts input gesture over the interactable object and switches
// 	to the dragging state. When this new state it's activated, this script performs 
//	different actions:
//		- Changes the layer of the interactable view.
//		- Adds a special material for the object while its dragging.
//		- Disables the dragging receivers of the interactable, if it has any.
//		- Disables the collider that checks if the interactable it's touching 
//		  another interactable and calculates the overlap between them.
//		- Disables the gravity in the interactable rigidbody.
//		- Notifies the ChangeTransform component of the interactable, if it has any.
//		- Disables the touch detectors and the body part receivers of the character,
//		  if the interactable is the child of a character.
//		- Releases the interactable from storing or wearing if it is stored or weared.
//		- Calls the Drag of the WhileDragAndDropEvents interface.
//	While dragging, this script is checking if the dragging ray cast is hitting a
//	receiver of the dragging cast type. If it does, it calls OnDraggingOver on the
//	receiver component.
//	When the dragging finishes, this script performs the following steps:
//		- Sets the interactable view layer to the original one.
//		- Sets the interactable massive surface collider to the original material.
//		- Sets the interactable rigidbody gravity to true.
//		- Notifies the ChangeTransform component, if the interactable has one.
//		- Sets the receiver active again, if it has been disabled on drag start.
//		- Sets the touch detectors and body part receivers to the original 
//		  state if the interactable is the child a character.	
//		- Detects all the dragging receivers that are hit in this last frame by the 
//		  dragging cast and call it OnDragExit.
//		- Checks if the last hit receiver can receive draggings and calls 
// 		  OnDragEndedOverThis if it does. 
//		- Calls the Drop of the WhileDragAndDropEvents interface.

public class InteractableDragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, 
									   IPointerUpHandler
{
	public Interactable Interactable;										// component associated with this interactable object
    public PhysicMaterial DraggingMaterial;                                 // physic material aplied while being dragged
    public bool BackToStartingPositionWhenReleased;                         // indicates if the object must go back to starting position when released without beeing accepted by a receiver
    public bool OverwriteInitialRotation;                                   // indicates if the object must reset its rotation after releasing from a drag
    public GameObject ReceiverToDeactivateOnDrag;                           // gameobject that must be deactivated when the object is being dragged
    public bool IsDragging;                                                 // active while the object is being dragged
    public AudioClip OnDragClip;                                            // audio played when the object is dragged
    public AudioClip OnDropClip;                                            // audio played when the object is dropped
    
	private float distanceToCamera;                                         // distance from the camera to the dragged object
	private Vector3 touchColliderScale = Vector3.one;
	private Vector3 touchColliderPosition = Vector3.zero;

    // raycast constants
    private const int layerMaskForReceiversRaycast = (1 << 13);             // layer mask for dragging receivers raycast
    private RaycastHit[] emptyRaycastHits = new RaycastHit[5];
    private RaycastHit[] newRaycastHits = new RaycastHit[5];
    private float touchAdjust = 100.0f;

    // dragging constraints
    private float minPositionXOnDrag = -4.5f;
    private float maxPositionXOnDrag = 4.5f;
    private float minPositionYOnDrag = 0.7f;
    private float maxPositionYOnDrag = 3.5f;
    private float minPositionZOnDrag = -5.0f;
    private float maxPositionZOnDrag = 2.0f;
    private float velocityStrength = 20.0f;

    // aux properties
    private Transform interactableTransform;
    private Rigidbody interactableRigidbody;
    private Ray rayForReceivers;
    private int frameCount;
	private PhysicMaterial oldDraggingMaterial;
	private ChangeTransformOnDrag changeTransform;
	private IDragAndDropEvents dragReceiver;								// generic reference for drag and drop receivers
	private IDragAndDropEvents newDragReceiver;
	private IWhileDragAndDropEvents whileDragAndDrop;						// generic reference for events while drag
	private List<IDragAndDropEvents> dragAndDropReceivers = new List<IDragAndDropEvents>();		// list of drag and drop receivers hit by the dragging ray in this frame
	private Vector3 initialPosition;
	private Vector3 initialScale;
	private Quaternion initialRotation;
	private Vector3 draggingVelocity;
	private Vector3 gestureScreenPosition;									// interactable position updated by the raycast from the gesture
	private bool forcedTouch = false;

    /// <summary>
    /// Ends the drag on the object that currently owns the press, then re-targets the same pointer
    /// so the new object starts dragging without the finger being lifted. The order matters: ending
    /// first restores the old object's layer, gravity and receivers before the new one begins.
    /// </summary>
    public static void TransferTouch(PointerEventData eventData, GameObject newTouchObject)
    {
        ExecuteEvents.Execute<IEndDragHandler>(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);

        eventData.pointerDrag = newTouchObject;
        eventData.pointerPress = newTouchObject;

        ExecuteEvents.Execute<IBeginDragHandler>(newTouchObject, eventData, ExecuteEvents.beginDragHandler);
    }

    /// <summary>
    /// Routes through OnPointerUp with a null event so the normal end-of-drag cleanup runs;
    /// OnEndDrag never reads the event, so null is accepted. Does nothing when no drag is active.
    /// </summary>
    public void CancelDrag()
    {
	    if (IsDragging)
	    {
		    ((IPointerUpHandler)this).OnPointerUp(null);
	    }
	}

    public Vector3 GetInitialPosition()
    {
        return initialPosition;
    }

    public Vector3 GetViewInitialScale()
    {
        return initialScale;
    }

    /// <summary>
    /// With OverwriteInitialRotation set, callers get a zero rotation instead of the rotation
    /// captured in Awake.
    /// </summary>
    public Vector3 GetViewInitialRotation()
    {
        if(OverwriteInitialRotation)
            return Vector3.zero;
            
        return initialRotation.eulerAngles;
    }

    /// <summary>
    /// Drags are refused while the interactable is busy (for example mid return jump) or while it
    /// is stored behind a closed door. In that case IsDragging stays false, so the later OnEndDrag
    /// returns early as well.
    /// </summary>
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (Interactable.GetBusy())
			return;
			
		if(Interactable.InteractableStorable != null && !Interactable.InteractableStorable.CanBeDragged())
			return;

	    IsDragging = true;
        // Clears the previous gesture so Update does not steer toward a stale screen point before
        // the first OnDrag arrives.
        draggingVelocity = Vector3.zero;
        gestureScreenPosition = Vector3.zero;

		Interactable.SetViewLayerOnTop(Interactable.View);								// changes the layer from main one to the dragging one
		Interactable.SurfaceCollider.material = DraggingMaterial;						// changes the interactable material to the dragging one

		Interactable.BetweenInteractablesCollider.enabled = false;						// disables the collider that detects the overlap between interactables
		Interactable.Rigidbody.useGravity = false;										// disables the gravity

		if (ReceiverToDeactivateOnDrag != null)											// disables the receivers to deactivate on drag
			ReceiverToDeactivateOnDrag.SetActive(false);

		if (changeTransform != null)													// notifies the change transform on drag component
			changeTransform.ChangeTransformOnStartDrag();

		if (Interactable.InteractableCharacter != null)									
	    {
	    	Interactable.InteractableCharacter.DisableInteractablesTouchDetectors();
		    Interactable.InteractableCharacter.LeftArmReceiver.gameObject.SetActive(false);
			Interactable.InteractableCharacter.RightArmReceiver.gameObject.SetActive(false);
			Interactable.InteractableCharacter.HeadReceiver.gameObject.SetActive(false);
			Interactable.InteractableCharacter.BodyReceiver.gameObject.SetActive(false);
	        Interactable.InteractableCharacter.PlayNormalSound();
	    }

	    // Only one release runs: a stored object is never also released from wearing in the same
	    // begin-drag.
	    if (Interactable.InteractableStorable != null && Interactable.InteractableStorable.IsStored)		// if the object is stored then release it
		    Interactable.InteractableStorable.ReleaseFromStoring();					
	    else if (Interactable.InteractableWearable != null && Interactable.InteractableWearable.IsWeared)	// if the object is weared then release it
	    	Interactable.InteractableWearable.ReleaseFromWearing(false);

        // The X limits follow the camera, so the allowed band is always 9 units wide around it.
        // With the camera at x = 10, the object is kept between 5.5 and 14.5. The Y and Z limits
        // stay fixed.
        minPositionXOnDrag = Camera.main.transform.position.x - 4.5f;
        maxPositionXOnDrag = Camera.main.transform.position.x + 4.5f;

	    if (whileDragAndDrop != null)													// executes the while drag and drop event
	        whileDragAndDrop.OnDrag();

	    // forcedTouch suppresses the pick-up sound. It is reset to false at drop time.
	    if (!forcedTouch)																// plays clip event in case it's not autostart
	    {
	    	if (OnDragClip != null)
	        	GameManager.instance.soundKit.PlayClip(OnDragClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        	else
        		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, ZenraNia.SoundKitChannel.SFX_CHANNEL);
	    }
	    
	    // updates auxiliar properties
	    dragAndDropReceivers.Clear();
	    // frameCount is read at drop time to tell a tap from a real drag.
	    frameCount = 0;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (Interactable.GetBusy())
			return;
		
		if(Interactable.InteractableStorable != null && !Interactable.InteractableStorable.CanBeDragged())
			return;

        // calculates screen position from the gesture
        gestureScreenPosition = eventData.position;
        // Aims 6% of the screen height above the finger so the object is not hidden under it. On a
        // 1080-pixel-tall screen that is about 65 pixels.
        gestureScreenPosition.y = gestureScreenPosition.y + Screen.height * 0.06f;

		// resets the hits array
        for (int i = 0; i < newRaycastHits.Length; i++)
        {
            // RaycastNonAlloc only overwrites as many slots as it hits, so stale hits from the
            // previous frame must be cleared. Copying from emptyRaycastHits sets each slot to
            // default, which has a null collider.
            newRaycastHits[i] = emptyRaycastHits[i];
        }

        // launches a ray from the camera towards the interactable and detects receivers
        rayForReceivers.origin = Camera.main.transform.position;
        rayForReceivers.direction = (this.Interactable.gameObject.transform.position - Camera.main.transform.position).normalized;
        // Only colliders on layer 13 within 15 units are considered, and at most five are kept.
        Physics.RaycastNonAlloc(rayForReceivers, newRaycastHits, 15, layerMaskForReceiversRaycast);

        // sorts the hits of the ray according to their distance, which is in z-axis
        Array.Sort(newRaycastHits, (hit1, hit2) => hit1.point.z.CompareTo(hit2.point.z));

		// detects all the receivers that had been hit in the previous frame but not in the current one
        foreach (IDragAndDropEvents dragReceiver in dragAndDropReceivers)
        {
            var dragged = false;

            for (int i = 0; i < newRaycastHits.Length; i++)
            {
                if (newRaycastHits[i].collider != null)
                {
                    var receiverCollider = newRaycastHits[i].collider.GetComponent<IDragAndDropEvents>();

                    if (dragReceiver == receiverCollider)
                        dragged = true;
                }
            }

            if (dragged == false)
                dragReceiver.OnDragExit(Interactable);
        }
        
        dragAndDropReceivers.Clear();

		// adds current receivers hit by the ray to the list
        for (int i = 0; i < newRaycastHits.Length; i++)
        {
            if (newRaycastHits[i].collider != null)
            {
                IDragAndDropEvents dragReceiver = newRaycastHits[i].collider.GetComponent<IDragAndDropEvents>();
                // A hit collider without an IDragAndDropEvents component is no receiver.
                if (dragReceiver != null)
                    dragAndDropReceivers.Add(dragReceiver);
            }
        }

        frameCount++;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if (Interactable.GetBusy())
			return;

		// Guards against a second end, for example OnPointerUp arriving after OnEndDrag. Without
		// it, the character receivers would be re-enabled and sounds replayed.
		if (!IsDragging)
			return;
			
        if(Interactable.InteractableStorable != null && !Interactable.InteractableStorable.CanBeDragged())
			return;

        Interactable.SetViewLayerOriginal(Interactable.View);						// sets the interactable graphics layer to the original one
	    // Restores the material captured in Awake, not whatever was on the collider when the drag
	    // began.
	    Interactable.SurfaceCollider.material = oldDraggingMaterial;				// sets the drag material to the original one

	    AvoidOverlappingWithOtherInteractables();									// avoids the interactable overlapping with other while dragging

		if (Interactable.InteractableCharacter != null)								// enables all the character receivers and touch detectors
	    {
	        Interactable.InteractableCharacter.EnableInteractablesTouchDetectors();
		    Interactable.InteractableCharacter.LeftArmReceiver.gameObject.SetActive(true);
			Interactable.InteractableCharacter.RightArmReceiver.gameObject.SetActive(true);
			Interactable.InteractableCharacter.HeadReceiver.gameObject.SetActive(true);
			Interactable.InteractableCharacter.BodyReceiver.gameObject.SetActive(true);
	    }
		
		Interactable.BetweenInteractablesCollider.enabled = true;					// enables the collider that checks overlap between interactables

		// Dragged for under 5 frames counts as a tap: the object stops dead. Otherwise it keeps 5%
		// of its drag velocity, so a throw at 20 units/s leaves at 1 unit/s.
		if (frameCount < 5)															// if the interactable has been dragged for less than 5 frames..
            Interactable.Rigidbody.velocity = Vector3.zero;							// ..then resets the velocity to zero..
        else																		// ..if the interactable has been dragging for at least 5 frames..
            Interactable.Rigidbody.velocity = Interactable.Rigidbody.velocity * 0.05f;	// ..then decays the velocity to zero

        Interactable.Rigidbody.useGravity = true;												// enables the interactable gravity

		if (ReceiverToDeactivateOnDrag != null)										// enables the receivers to deactivate on drag
			ReceiverToDeactivateOnDrag.SetActive(true);

		// detects all the receivers that had been hit in the last frame and calls OnDragExit for them
		bool someDragAccepted = false;
		// Only the first receiver in hit order that accepts the object gets OnDragEndedOverThis.
		// Receivers after it receive neither OnDragExit nor the drop.
		foreach (IDragAndDropEvents dragReceiver in dragAndDropReceivers)
		{
		    dragReceiver.OnDragExit(Interactable);
		    if (dragReceiver.OnDragEndedOverThis(Interactable))				// checks if this receiver has accepted the object
		    {
		        someDragAccepted = true;
		        break;
		    }
		}

		// An accepted object is never sent back. A change-transform component is only restored
		// when the object is not returning.
		if (BackToStartingPositionWhenReleased && !someDragAccepted)
		    ReturnToStartingPosition();
		else if (changeTransform != null)
		{
			// reactivates the change transform component only if it's not locked
		    if (Interactable.GetBusy())
		    {
		    	changeTransform.RemoveTweeners();
		    }
		    else 
		    {
				changeTransform.ChangeTransformOnEndDrag();
				// Adds a small nudge along +Z after restoring the transform.
				Interactable.Rigidbody.velocity = Interactable.Rigidbody.velocity + Vector3.forward * 2;
			}
		}
			
		if (whileDragAndDrop != null)													// executes the while drag and drop event
		    whileDragAndDrop.OnDrop();

		// forcedTouch is only ever set back to false here, and the saved touch collider scale and
		// position are restored from Awake.
		if (forcedTouch)																// if it's a forced touch it goes back to the original touch treshold
		{
			Interactable.TouchCollider.transform.localScale = touchColliderScale;
			Interactable.TouchCollider.transform.localPosition = touchColliderPosition;
			forcedTouch = false;
		}

		if (OnDropClip != null)															// plays the drop clip, or the scene default one
	        GameManager.instance.soundKit.PlayClip(OnDropClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
    	else
    		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrop, ZenraNia.SoundKitChannel.SFX_CHANNEL);

	    draggingVelocity = Vector3.zero;
        gestureScreenPosition = Vector3.zero;
        // Cleared last, so CancelDrag and repeated ends see the drag as active until every step
        // above has run.
        IsDragging = false;
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
	    (this as IEndDragHandler).OnEndDrag(eventData);
	}
	
/************************************** HELPER METHODS **************************************/

	private void ReturnToStartingPosition()
	{
		// cancels the servicing animation
		if (Interactable.InteractableServing != null)
			Interactable.InteractableServing.CancelServingTransition();
	
		// set to busy
		Interactable.SetBusy(true);

		// sets the auxiliar variables
		Interactable.Rigidbody.useGravity = false;
		// The collider stays off and the object stays busy until the jump finishes, so it cannot
		// be dragged or pushed mid-flight.
		Interactable.BetweenInteractablesCollider.enabled = false;

		// animations
		Interactable.View.transform.DOScale(initialScale, 0.28f);
		Interactable.View.transform.DOLocalRotateQuaternion(initialRotation, 0.28f);
	    // A one-bounce jump, 1 unit high over 0.4 s, back to the position captured in Awake. Scale
	    // and rotation settle sooner, in 0.28 s.
	    Interactable.transform.DOJump(initialPosition, 1f, 1, 0.4f, false).OnComplete(() =>
	    {
		    Interactable.SetBusy(false);
		    Interactable.Rigidbody.velocity = Vector3.zero;
		    Interactable.BetweenInteractablesCollider.enabled = true;
	    });
	}

	private void AvoidOverlappingWithOtherInteractables()
	{
		float betweenInteractablesForce = 1;													// the force that will be applied when an interactable overlaps another

		// Pushes the object one unit of force back toward the camera while it overlaps another
		// interactable's trigger.
		if (Interactable.BetweenInteractablesTrigger.IsTouchingOtherInteractableTrigger)		// if the interactable is overlapping another then apply a force to it
			interactableRigidbody.AddForce(-Camera.main.transform.forward * betweenInteractablesForce);
	}
	
/************************************** UNITY METHODS **************************************/

	private void Update()
	{
		if (IsDragging)
		{
		    // The distance is measured from a point 7 units above the object. That places the
		    // gesture point further along the camera ray than the object itself.
		    distanceToCamera = Vector3.Distance(new Vector3(interactableTransform.position.x, interactableTransform.position.y + 7, interactableTransform.position.z), Camera.main.transform.position);// used to calculate position

            var cameraToInteractableRay = Camera.main.ScreenPointToRay(gestureScreenPosition);
            var gestureWorldPosition = cameraToInteractableRay.GetPoint(distanceToCamera);

			// position constraints
		    if (gestureWorldPosition.x < minPositionXOnDrag)
		        gestureWorldPosition.x = minPositionXOnDrag;

		    if (gestureWorldPosition.x > maxPositionXOnDrag)
		        gestureWorldPosition.x = maxPositionXOnDrag;

            if (gestureWorldPosition.y < minPositionYOnDrag)
                gestureWorldPosition.y = minPositionYOnDrag;

            if (gestureWorldPosition.y > maxPositionYOnDrag)
                gestureWorldPosition.y = maxPositionYOnDrag;

            if (gestureWorldPosition.z < minPositionZOnDrag)
                gestureWorldPosition.z = minPositionZOnDrag;

            if (gestureWorldPosition.z > maxPositionZOnDrag)
                gestureWorldPosition.z = maxPositionZOnDrag;
                
		    // Velocity is proportional to the remaining gap: 0.1 units away gives 2 units/s, so
		    // the object eases toward the finger instead of teleporting.
		    draggingVelocity = (gestureWorldPosition - interactableTransform.position) * velocityStrength;
			interactableRigidbody.velocity = draggingVelocity;

		    // Receivers are told about the hover every frame, not only on entry.
		    foreach (IDragAndDropEvents receiver in dragAndDropReceivers)
		    	receiver.OnDraggingOver(this.Interactable);
		}
	}
	
	void OnGameStateChanged()
    {
        // Returning to the title or pausing ends any active drag, so the object is not left
        // floating without gravity.
        switch (GameManager.instance.gameState)
        {
            case GameState.GameTitle:
			case GameState.Paused:
				CancelDrag();

                break;
        }
    }

    private void Awake()
    {
	    interactableTransform = this.Interactable.gameObject.transform;
	    interactableRigidbody = this.Interactable.Rigidbody;
	    whileDragAndDrop = this.Interactable.GetComponent<IWhileDragAndDropEvents>();
	    changeTransform = this.Interactable.GetComponent<ChangeTransformOnDrag>();
	    // The starting pose is captured once here and is what ReturnToStartingPosition jumps back
	    // to.
	    initialPosition = this.Interactable.transform.position;
	    initialScale = this.Interactable.View.transform.localScale;
	    initialRotation = this.Interactable.View.transform.localRotation;
	    oldDraggingMaterial = this.Interactable.SurfaceCollider.material;
	    rayForReceivers = new Ray();
	    
	    touchColliderScale = Interactable.TouchCollider.transform.localScale;
	    touchColliderPosition = Interactable.TouchCollider.transform.localPosition;
    }
    
    private void Start()
    {
	    // Subscribed with no matching unsubscribe in this class.
	    GameManager.instance.gameStateChanged += OnGameStateChanged;
    }
}

public interface IDragAndDropEvents
{
    void OnDraggingOver(Interactable interactable);
    void OnDragExit(Interactable interactable);
    bool OnDragEndedOverThis(Interactable interactable);
}

public interface IWhileDragAndDropEvents
{
    void OnDrag();
    void OnDrop();
}
