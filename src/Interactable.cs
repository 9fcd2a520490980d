/*
 * Central component of a draggable object. At wake it caches its optional behaviour parts, and it
 * holds a busy flag that receivers and clusters check before acting. Die freezes the body, turns
 * the surface collider into a trigger, kills tweens and deactivates the object. Respawning puts it
 * back at the drag-and-drop start pose and restores physics, either at once or after a pop-in
 * tween. The layer helpers move a view hierarchy onto layer 31 and back, handing each nested
 * interactable over to its own view.
 */
using DG.Tweening;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public GameObject View;
    public Rigidbody Rigidbody;
    public Collider2D TouchCollider;
    public Collider SurfaceCollider;
    public Collider BetweenInteractablesCollider;
    public BetweenInteractablesTrigger BetweenInteractablesTrigger;
    public InteractableType InteractableType;

    /// <summary>
    /// Set while the object is dead, respawning or moving into a cluster; CharacterReceiver refuses
    /// drops while it is set.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// The View's layer read in Awake; SetViewLayerOriginal gives this one value to every object it
    /// walks, not each object's own earlier layer.
    /// </summary>
    private int oldLayer;
    private bool useGravityOnStart;

    public InteractableDragAndDrop DragAndDrop { get; private set; }
    public InteractableCluster InteractableCluster { get; private set; }
    public InteractableWearable InteractableWearable { get; private set; }
    public InteractableStorable InteractableStorable { get; private set; }
    public InteractableDisposable InteractableDisposable { get; private set; }
    public InteractableWithCharacter InteractableWithCharacter { get; private set; }
    public InteractableEatable InteractableEatable { get; private set; }
    public InteractableServing InteractableServing { get; private set; }

    public Character InteractableCharacter { get; private set; }

    public void SetBusy(bool isBusy)
    {
        this.isBusy = isBusy;
    }

    public bool GetBusy()
    {
        return isBusy;
    }

    /// <summary>
    /// For a child that has an Interactable, the recursion goes into that child's View instead, so
    /// the child's root object keeps its layer.
    /// </summary>
    public void SetViewLayerOnTop(GameObject obj)
    {
        obj.layer = 31;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            var interactable = obj.transform.GetChild(i).GetComponent<Interactable>();
            if (interactable != null)
            {
                SetViewLayerOnTop(interactable.View);
            }
            else
            {
                obj.transform.GetChild(i).gameObject.layer = 31;
                SetViewLayerOnTop(obj.transform.GetChild(i).gameObject);
            }
        }
    }

    public void SetViewLayerOriginal(GameObject obj)
    {
        obj.layer = oldLayer;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            var interactable = obj.transform.GetChild(i).GetComponent<Interactable>();
            if (interactable != null)
            {
                // Nested interactables restore their own oldLayer, while SetViewLayerOnTop uses 31
                // for the whole tree.
                interactable.SetViewLayerOriginal(interactable.View);
            }
            else
            {
                obj.transform.GetChild(i).gameObject.layer = oldLayer;
                SetViewLayerOriginal(obj.transform.GetChild(i).gameObject);
            }
        }
    }

    public void DieAndRespawn()
    {
        Die();
        // The object is made active again straight after Die so the view stays visible while it
        // shrinks to zero over 0.2 s; busy and kinematic stay set until AfterRespawn.
        gameObject.SetActive(true);
        View.transform.DOScale(Vector3.zero, 0.2f).OnComplete(Respawn);
    }

    public void Die()
    {
        SetBusy(true);
        Rigidbody.isKinematic = true;
        Rigidbody.velocity = Vector3.zero;
        SurfaceCollider.isTrigger = true;
        // Killing tweens on both transforms stops any cluster move or earlier pop-in, so no stale
        // OnComplete clears busy or rescales the view later.
        DOTween.Kill(transform);
        DOTween.Kill(View.transform);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same reset as Respawn without the pop-in animation; useGravityOnStart is the gravity the
    /// object had when it woke.
    /// </summary>
    public void RespawnImmediately()
    {
        gameObject.SetActive(true);
        transform.position = DragAndDrop.GetInitialPosition();
        View.transform.localRotation = Quaternion.Euler(DragAndDrop.GetViewInitialRotation());
        View.transform.localScale = DragAndDrop.GetViewInitialScale();
        Rigidbody.isKinematic = false;
        Rigidbody.useGravity = useGravityOnStart;
        SurfaceCollider.isTrigger = false;
        SetBusy(false);
    }

    public void Respawn()
    {
        gameObject.SetActive(true);
        transform.position = DragAndDrop.GetInitialPosition();
        View.transform.localRotation = Quaternion.Euler(DragAndDrop.GetViewInitialRotation());
        View.transform.DOKill();
        // The view is hidden through the random delay of 0 to 0.5 s and shown when the elastic
        // tween starts, growing from a squashed 0.4, 0.8, 0.4 scale up to one.
        View.SetActive(false);
        View.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);
        View.transform.DOScale(Vector3.one, 0.5f).SetDelay(Random.Range(0f, 0.5f)).SetEase(Ease.OutElastic).OnStart(() => { View.SetActive(true); }).OnComplete(AfterRespawn);
    }

    private void AfterRespawn()
    {
        // Physics and the busy flag are restored only once the pop-in finishes, so the object
        // cannot fall or be dropped anywhere in the middle of the animation.
        Rigidbody.isKinematic = false;
        Rigidbody.useGravity = useGravityOnStart;
        SurfaceCollider.isTrigger = false;
        SetBusy(false);
    }

    void Awake()
    {
        oldLayer = View.layer;
        this.InteractableCluster = GetComponent<InteractableCluster>();
        this.InteractableWearable = GetComponent<InteractableWearable>();
        this.InteractableStorable = GetComponent<InteractableStorable>();
        this.InteractableDisposable = GetComponent<InteractableDisposable>();
        this.InteractableWithCharacter = GetComponent<InteractableWithCharacter>();
        this.InteractableEatable = GetComponent<InteractableEatable>();
        this.InteractableServing = GetComponent<InteractableServing>();
        InteractableCharacter = GetComponent<Character>();
        // The drag-and-drop part is on the touch collider's object, not here, and both respawn
        // methods read the start pose from it.
        DragAndDrop = TouchCollider.GetComponent<InteractableDragAndDrop>();
        // Kept at wake: an object put away before its Start (a Gachapon ball) keeps its gravity.
        useGravityOnStart = Rigidbody.useGravity;
    }
}

/// <summary>
/// NONE is the default for interactables that no receiver asks about (the children among them).
/// </summary>
public enum InteractableType { NONE, BALLOON, BATH_TOY, BEDPILLOW, BOWL, BOWL_REFILLER, BUCKET, COOKING_INGREDIENT, FRUIT, GLASS, GLASSFILLER, HAT_SLEEP, PLUSH, WATERING_CAN };
