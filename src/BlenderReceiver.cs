/*
 * Lets the blender take one fruit at a time. Dragging a fruit over an empty blender swings its lid
 * open. Dropping the fruit records its JuiceContent, disposes it and shows the matching content
 * object. The serving component's HasContent flag is the shared state: while it is set, further
 * fruits are refused, and OnServedContent clears it and hides all content.
 */
using UnityEngine;
using DG.Tweening;

public class BlenderReceiver : MonoBehaviour, IDragAndDropEvents
{
    public Transform BlenderTopView;
    public Transform[] BlenderContent;
    public Interactable Interactable;
    public InteractableServing InteractableServing;

    /// <summary>
    /// A 1-based index into BlenderContent, where 0 means empty.
    /// </summary>
    int contentNum;

    Tweener blenderTweener;

    #region IDragAndDropEvents implementation

    public void OnDraggingOver(Interactable interactable)
    {
        // A full blender ignores hovering fruit, so its lid stays shut.
        if(InteractableServing.HasContent){
            return;
        }

        if(interactable.InteractableType == InteractableType.FRUIT){
            if(blenderTweener != null){
                blenderTweener.Kill();
            }
            blenderTweener = BlenderTopView.DOLocalRotate(new Vector3(90, 0, 0), 0.4f).SetEase(Ease.OutBack);
        }
    }

    public void OnDragExit(Interactable interactable)
    {
        // Exit closes the lid for any fruit, with no HasContent check.
        if(interactable.InteractableType == InteractableType.FRUIT){
            if(blenderTweener != null){
                blenderTweener.Kill();
            }
            blenderTweener = BlenderTopView.DOLocalRotate(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InOutExpo);
        }
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if(InteractableServing.HasContent){
            return false;
        }

        if(interactable.InteractableType == InteractableType.FRUIT){
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            Vector3 fxPos = Camera.main.WorldToScreenPoint(transform.position);
            fxPos.y += 100;
            EffectsController.instance.ShowSuccessParticles(fxPos);
            // This flag must be set before FillWithContent, which shows content only while it is
            // true.
            InteractableServing.HasContent = true;
            // The dropped fruit must carry a BackyardFruit component.
            contentNum = interactable.GetComponent<BackyardFruit>().JuiceContent;
            interactable.InteractableDisposable.Dispose();

            FillWithContent();

            return true;
        }

        return false;
    }


    #endregion

    #region IServingEvents implementation

    public void OnServedContent()
    {
        contentNum = 0;
        DumpContent();
        InteractableServing.HasContent = false;
    }

    #endregion

    void FillWithContent(){
        DumpContent();
        // RefillType is written even when contentNum is 0.
        InteractableServing.RefillType = contentNum;

        if(InteractableServing.HasContent){
            // For example, JuiceContent 2 shows BlenderContent[1].
            BlenderContent[contentNum - 1].gameObject.SetActive(true);
        }
    }

    void DumpContent(){
        for (int i = 0; i < BlenderContent.Length; i++)
        {
            BlenderContent[i].gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
        // At start, content is shown only if the serving flag is already set; otherwise every
        // content object is hidden.
        FillWithContent();
	}
}
