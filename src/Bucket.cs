/*
 * Pours a bucket's water over a character it is dropped on, and fills it again when asked, moving
 * the bucket's view with DOTween. The full flag gates both paths: a drop only acts when the bucket
 * is full and empties it, and Refill only acts when it is empty and fills it. While pouring, the
 * Interactable found in Start is marked busy and its rigidbody is frozen. Both are restored once
 * the view has moved back to where it started.
 */
using DG.Tweening;
using UnityEngine;

public class Bucket : InteractableWithCharacter
{
    public GameObject BucketWaterContent;

    public GameObject WaterSplashEffect;

    private Vector3 wateringRotation = new Vector3(0.0f, 0.0f, 90.0f);

    private Vector3 refillRotation = new Vector3(0.0f, 0.0f, 90.0f);

    private Interactable interactable;

    private bool isFullOfWater;

    public override void OnDraggingOverCharacter(Character character)
    {
    }

    public override void OnDraggingExitCharacter(Character character)
    {
    }

    public override void OnReleasedOnCharacter(Character character)
    {
        if (!isFullOfWater) return;
        interactable.SetBusy(true);
        isFullOfWater = false;
        BucketWaterContent.SetActive(false);
        character.CharacterPose.ShowSurpriseAnimation();
        // Kinematic with gravity off lets the tweens move the view without physics pulling it
        // away; the last OnComplete undoes both.
        interactable.Rigidbody.isKinematic = true;
        interactable.Rigidbody.useGravity = false;
        Vector3 characterPosition = character.transform.position;
        characterPosition.x += 0.5f;
        characterPosition.y += 2.0f;
        Vector3 initialPosition = interactable.View.transform.position;
        // Timeline: the view moves in 0.2 s to the point above the character and tilts from 0.21 s
        // to 0.41 s. It tilts back from 0.8 s and returns home from 1.01 s to 1.21 s.
        interactable.View.transform.DOMove(characterPosition, 0.2f);
        interactable.View.transform.DOLocalRotate(wateringRotation, 0.2f).SetDelay(0.21f).OnStart(()  => {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWaterCharacter, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }).OnComplete(() => {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidHappy, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            // With the character at (0, 0, 0) the bucket goes to (0.5, 2, 0) and the splash
            // appears at (0.13, 1.6, 0).
            WaterSplashEffect.transform.position = characterPosition - new Vector3(0.37f, 0.4f, 0.0f); 
            WaterSplashEffect.SetActive(true);
        });
        interactable.View.transform.DOLocalRotate(Vector3.zero, 0.2f).SetDelay(0.8f);
        interactable.View.transform.DOMove(initialPosition, 0.2f).SetDelay(1.01f).OnComplete(() => {
            WaterSplashEffect.SetActive(false);
            interactable.Rigidbody.useGravity = true;
            interactable.Rigidbody.isKinematic = false;
            interactable.SetBusy(false);
        });
    }

    public void Refill()
    {
        if (isFullOfWater) return;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnBucketRefilling, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // The flag stays false from here until the second rotation ends at 0.81 s.
        interactable.InteractableWearable.IsWearableOnHand = false;
        isFullOfWater = true;
        interactable.View.transform.DOLocalRotate(refillRotation, 0.4f).OnComplete(() => {
            BucketWaterContent.SetActive(true);
        });
        interactable.View.transform.DOLocalRotate(Vector3.zero, 0.4f).SetDelay(0.41f).OnComplete(() => {
            interactable.InteractableWearable.IsWearableOnHand = true;
        });
    }

    private void Start()
    {
        WaterSplashEffect.SetActive(false);
        // Both public methods use this reference, so Start must have run before either is called.
        interactable = GetComponent<Interactable>();
    }
}
