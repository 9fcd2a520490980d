using UnityEngine;
using DG.Tweening;

// InteractableEatable script
//	Contains the logic for all the interactables that are eatable by a character (not by a parent). It is not
//	only for food but also for eatable interactables such as a bucket of paint.
//	The main methods to call are Refill() and Clean(). The logic inside the eatable is pretty simple: the eatable
//	has an array of "food views" and the behavior it's simply showing one after the other when the eatable receives
//	a Eat() message. 
//	When an eatable receives a Eat() message, it plays a sound according to the type of eatable (food or drink).
//	
//	When an eatable is colliding with a character, this scripts uses the InteractableWithCharacter interface methods
// 	to detect it.
//	
// 	The behaviors are the following: when the eatable is already eaten does nothing, when it is colliding with a character
//	that's already eating it does nothing, and in other cases calls the method  Eat() in 1 second (Invoke() method).
//	If the Eat() method is valid it shows the next food view. In case the eatable has achive its full states it calls the 
//	Dispose() method of the InteractableDisposable interface if the eatable has one. On Eat() it also plays the correspondig
//	sound for eating and updates the eating state of the character.
//	
//	The eatable has the necessary methods to get refilled and cleaned. This eatables also have visual states called
//	"Alternative states", which are intermediate steps like a bottle with milk that is releaving the milk. When an eatable
//	is refilled or cleaned it resets to the first state.

public class InteractableEatable : InteractableWithCharacter 
{
	public bool IsEmpty = true;														// flag indicating if the eatable its empty or full
	public GameObject[] FoodViews;													// game object array with all the points in the eating process
	public GameObject[] AlternativeViews;											// game objects array with the states for the refilling process
	public bool CharactersLikeIt = true;											// indicates if the babies like this food or not
	public bool IsDrink;															// indicates if this eatable is food or drink
		
	private Interactable interactable;												// reference to the Interactable component
	private bool isBusy;															// indicates if this eatable is busy by another character
	private int foodState = 0;														// index for the food views
	private Character eatingCharacter = null;										// the charecter eating this eatable

	public override void OnReleasedOnCharacter(Character character)
	{
	}

	/// <summary>
	/// Event called when the eatable is being dragged over a character
	/// </summary>
	/// <param name="character">the character over which the eatable is being dragged</param>
	public override void OnDraggingOverCharacter(Character character)
	{
        // A character can start eating only once per hover. isBusy is cleared on exit, and nothing
        // is eaten once every food view has been consumed.
        if (isBusy || (foodState >= FoodViews.Length))									// early exit if the eatable is already eaten or busy by another character
            return;

        isBusy = true;																	// sets this eatable busy
	    eatingCharacter = character;													// assigns the eating character

	    // Eating starts after a 1-second delay. A disliked food only changes the character's eyes
	    // and never schedules Eat.
	    if (CharactersLikeIt)															// if the character likes this eatable..
		    Invoke("Eat", 1);															// ..trigger the eating in 1 second
	    else																			// ..if the character doesn't likes this eatable
            eatingCharacter.CharacterPose.ShowEyesSurprise();							// ..changes the eyes to the surprise state
	}	
	
	/// <summary>
	/// Event called when the eatable stop being dragged over a character
	/// </summary>
	/// <param name="character">the character over which the eatable is no longer being dragged</param>
	public override void OnDraggingExitCharacter(Character character)
	{
	    isBusy = false;																	// sets this eatable as not busy

	    if (CharactersLikeIt)															// if the character likes this eatable..
			CancelInvoke("Eat");														// ..then cancel the eating
	    else if (eatingCharacter != null)												// ..if the character doesn't likes this eatable
            eatingCharacter.CharacterPose.ShowEyesNormal();								// ..changes the eyes to the normal state

        eatingCharacter = null;
    }

    /// <summary>
    /// Refill the eatable with the specified  visual state
    /// </summary>
    /// <param name="refillType">indicates the visual state to show when refilled</param>
	public void Refill(int refillType = 0)
	{
		if (IsDrink)																// if it is a drink plays the drink refill clip (if it was not new)..
		{
			// A drink makes no refill sound when it is already at state 0, that is, already full.
			if (foodState != 0)
           		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnLiquidRefill, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }
        else																		// ..if it is food it plays the food refill clip
        	GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnFoodRefill, ZenraNia.SoundKitChannel.SFX_CHANNEL);

		if (refillType == 0)                                                        // if the refill type is default..
		{
		    foodState = 0;															// ..refills the drink (sets to complete food state)
            for (int i = 0; i < FoodViews.Length; i++)
                FoodViews[i].SetActive(true);
		}
		else																		// ..if the refill type is an alternative state
		{
		    for (int i = 0; i < AlternativeViews.Length; i++)						// ..sets the food state to intermediate food state
		        AlternativeViews[i].SetActive(false);
			
			foodState = 0;
		    // Replaces slot 0 of FoodViews permanently with the chosen alternative view.
		    // refillType 1 maps to AlternativeViews[0], and later refills keep that replacement.
		    // Any other FoodViews slots keep their current active state; the view replaced is hidden.
		    FoodViews[0].SetActive(false);
		    FoodViews[0] = AlternativeViews[refillType - 1];
		    FoodViews[0].SetActive(true);
		}
	}

	/// <summary>
	/// Cleans this eatable
	/// </summary>	
    public void Clean()
    {
        // An index equal to the length matches no view, so every food view is hidden and the
        // eatable counts as empty.
        foodState = FoodViews.Length;												// sets the food state completely eaten
        HideOtherFoodViews();														// hides the other foods
	}
	
	/// <summary>
	/// Determines whether this eatable is full
	/// </summary>
	/// <returns><c>true</c> if this instance is full; otherwise, <c>false</c>.</returns>
    public bool IsFull()
    {
        // Full means nothing has been eaten yet; index 0 is the complete view.
        return foodState == 0;
    }

/************************************** HELPER METHODS **************************************/

	/// <summary>
	/// Eats the food, shown the next food view
	/// </summary>
	private void Eat()
	{
	    // Eat is invoked after a delay, so the eatable may have been worn or dropped meanwhile.
	    // Either case stops the chain.
	    if (interactable.InteractableWearable != null && interactable.InteractableWearable.IsWeared)	// early exit if the eatable is being weared
			return;

	    if (!interactable.DragAndDrop.IsDragging)														// early exit if the eatable is no longer being dragged
	    	return;

	    foodState++;	
		HideOtherFoodViews();																			// shows the next food view

		if (IsDrink)																					// if it's a drink plays the drink eating sound..
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidDrinking, ZenraNia.SoundKitChannel.SFX_CHANNEL);
		else																							// ..if it's food pays the food eating sound
	        GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidEating, ZenraNia.SoundKitChannel.SFX_CHANNEL);
			
	    if (eatingCharacter != null)																	// updates the eating state of the character
	        eatingCharacter.CharacterPose.ShowEating();

		if (foodState < FoodViews.Length)																// if the eatable has not been completely eaten..
		{
			// Each later bite follows 2 seconds after the previous one. Three views give bites at
			// 1 s and 3 s after the hover, with the eatable empty at 5 s.
			Invoke("Eat", 2);																			// ..keeps eating in 2 seconds
		}
		else if (interactable.InteractableDisposable != null)											// ..if the eatable is disposable then disposes it
        {
            // A disposable eatable is reset to full before Dispose, so it is ready for reuse. A
            // non-disposable one stays empty with every view hidden.
            foodState = 0;																				// reset to complete food state
            for (int i = 0; i < FoodViews.Length; i++)
                FoodViews[i].SetActive(true);

            interactable.DragAndDrop.CancelDrag();												// ends the drag first: once busy, the object ignores its own drag end
            interactable.InteractableDisposable.Dispose();										   
		}
	}

	/// <summary>
	/// Hides the other food views, leaving active the "food state" one
	/// </summary>
    private void HideOtherFoodViews()
    {
        // Exactly one view stays visible, the one at foodState; none remain when foodState is out
        // of range.
        for (int i = 0; i < FoodViews.Length; i++)
            FoodViews[i].SetActive(i == foodState);
    }

/************************************** UNITY METHODS **************************************/	

	private void Start()
	{
		HideOtherFoodViews();																			// hides the food views
        interactable = this.GetComponent<Interactable>();												// gets the Interactable associated with this eatable

        if (IsEmpty)																					// if the eatable is empty sets to a empty state
        {
            Clean();																					// sets the eatable empty

            for (int i = 0; i < AlternativeViews.Length; i++)											// hides the alternative refilling states
                AlternativeViews[i].SetActive(false);
        }
	}
}
