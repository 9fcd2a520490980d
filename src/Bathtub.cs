/*
 * Fills a bathtub on click, drains it when the captured character is released, and accepts only
 * bath toys as other items. A click plays a tap sound and shows the water effect. After a 0.5 s
 * delay it tweens the water mesh to its full scale and position and raises WaterView, and the tub
 * is marked full when the move tween completes. While a character is captured, toys under
 * WaterView lose touch. Once the tub is full with a character inside, the inactive clothes of that
 * character's set respawn, and Start hides both clothes sets.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Bathtub : MonoBehaviour, ICaptureCharacterEvents, IPointerClickHandler
{
	public GameObject WaterEffect;
	public Transform BathtubWater;
	public Transform WaterView;

	public Interactable[] BoyClothes;
	public Interactable[] GirlClothes;

	public GameObject Tap;

	private Interactable characterOnBathTub;
	/// <summary>
	/// Blocks clicks from the start of a fill until the fill completes.
	/// </summary>
	private bool isBusy = false;
	private bool isBathtubFullOfWater = false;

	private Vector3 waterPositionWhenFull = new Vector3(0.05f, 0.77f, 0f);
	private Vector3 waterPositionWhenEmpty = new Vector3(0.05f, 0.262f, 0f);

	private Vector3 waterScaleWhenFull = new Vector3(1f, 1f, 1f);
	private Vector3 waterScaleWhenEmpty = new Vector3(0.3f, 1f, 0.3f);

	private float waterColliderPosYWhenFull = 0.508f;
	/// <summary>
	/// Never assigned, so it keeps the float default of 0 and draining moves WaterView to local y
	/// 0.
	/// </summary>
	private float waterColliderPosYWhenEmpty;

	private Tweener waterScaleTweener;
	private Tweener waterMoveTweener;
	private Tweener waterColliderTweener;

	private AudioSource runningWaterSource;
	
	public void OnCharacterCaptured(Interactable interactable)
	{
		characterOnBathTub = interactable;

		// Each child of WaterView is expected to carry an Interactable.
		for(int i = 0; i < WaterView.childCount; i++)
		{
			WaterView.GetChild(i).GetComponent<Interactable>().TouchCollider.enabled = false;
		}

		CheckIfShouldReleaseClothes();
	}

	public void OnCharacterReleased(Interactable interactable)
	{
		for(int i = 0; i < WaterView.childCount; i++)
		{
			Interactable toy = WaterView.GetChild(i).GetComponent<Interactable>();

			// The callback runs 0.1 s later and reads characterOnBathTub at that moment, so a
			// character captured within that interval keeps the toys untouchable.
			var sequence = DOTween.Sequence();
			sequence.AppendInterval(0.1f);
			sequence.AppendCallback(() => 
			{
				toy.TouchCollider.enabled = characterOnBathTub == null;
			});
		}

		characterOnBathTub = null;
		// EmptyWater returns at once unless the tub is full.
		EmptyWater();
	}

	public void OnTouchDetectorTap(Interactable interactable)
	{
	}

	public bool OnOtherInteractableCaptured(Interactable interactable)
	{
		if(interactable.InteractableType == InteractableType.BATH_TOY)
		{
			interactable.GetComponent<BathToy>().SetToyInBath(WaterView, this);
			// A toy added while a character is in the tub starts untouchable, the same as in
			// OnCharacterCaptured.
			interactable.TouchCollider.enabled = characterOnBathTub == null;
			return true;
		}
		else
		{
			RejectInteractable(interactable);
			return false;
		}
	}

	public void OnDragWithoutCapturedCharacter(Interactable ineractable)
	{
		
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Only EmptyWater, reached through a character release, clears the full flag again.
		if(isBusy || isBathtubFullOfWater)
		{
			return;
		}

		isBusy = true;
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnFaucetTap,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);

		WaterEffect.SetActive(true);

		// Killing running drain tweens keeps them from competing with the fill tweens on the same
		// transforms.
		if(waterScaleTweener != null)
		{
			waterScaleTweener.Kill();
		}
		if(waterMoveTweener != null)
		{
			waterMoveTweener.Kill();
		}
		if(waterColliderTweener != null)
		{
			waterColliderTweener.Kill();
		}

		runningWaterSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWateringPlants,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);

		runningWaterSource.loop = true;

		// The looping sound stops when WaterView finishes rising, 1.5 s after the click.
		waterColliderTweener = WaterView.DOLocalMoveY(waterColliderPosYWhenFull, 1f).SetDelay(0.5f).OnComplete(() =>
		{
			runningWaterSource.loop = false;
			runningWaterSource.Stop();
		});

		waterScaleTweener = BathtubWater.DOScale(waterScaleWhenFull, 1f).SetDelay(0.5f);
		// At 1.01 s this tween finishes last of the three, so OnBathtubFullOfWater runs after
		// scale and height have settled.
		waterMoveTweener = BathtubWater.DOLocalMove(waterPositionWhenFull, 1.01f).SetDelay(0.5f).OnComplete(OnBathtubFullOfWater);

		Tap.transform.DOLocalRotate(new Vector3(0f, 0f, 180f), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);
	}

	public void OnBathToyReleased()
	{
		
	}

	private void RejectInteractable(Interactable interactable)
	{
		Vector3 appliedScale = new Vector3(0.4f, 1f, 5f);
		float force = 100f;

		// Points toward the parent's origin in local space and is then weighted per axis. For
		// example, localPosition (1, 0, 0) gives (-1, 0, 0), then (-0.4, 0, 0), then a force of
		// (-40, 0, 0), which AddForce applies in world space.
		Vector3 forceDirection = -interactable.transform.localPosition.normalized;

		forceDirection.x *= appliedScale.x;
		forceDirection.y *= appliedScale.y;
		forceDirection.z *= appliedScale.z;

		interactable.Rigidbody.isKinematic = false;
		interactable.Rigidbody.useGravity = true;

		interactable.BetweenInteractablesCollider.gameObject.SetActive(true);
		interactable.SurfaceCollider.isTrigger = false;

		interactable.Rigidbody.AddForce(forceDirection * force);
	}

	private void EmptyWater()
	{
		if(!isBathtubFullOfWater)
		{
			return;
		}

		// Cleared before the tweens start, so a click during draining can start a new fill.
		isBathtubFullOfWater = false;

		if(waterScaleTweener != null)
		{
			waterScaleTweener.Kill();
		}
		if(waterMoveTweener != null)
		{
			waterMoveTweener.Kill();
		}
		if(waterColliderTweener != null)
		{
			waterColliderTweener.Kill();
		}

		waterColliderTweener = WaterView.DOLocalMoveY(waterColliderPosYWhenEmpty, 1f);

		waterScaleTweener = BathtubWater.DOScale(waterScaleWhenEmpty, 1f);
		waterMoveTweener = BathtubWater.DOLocalMove(waterPositionWhenEmpty, 1.01f).OnComplete(OnBathtubEmpty);
	}

	private void OnBathtubFullOfWater()
	{
		isBathtubFullOfWater = true;
		isBusy = false;

		WaterEffect.SetActive(false);

		CheckIfShouldReleaseClothes();
	}

	private void OnBathtubEmpty()
	{
		
	}

	private void CheckIfShouldReleaseClothes()
	{
		// Runs on both capture and fill completion, so the respawn happens on whichever of the two
		// comes second.
		if(characterOnBathTub != null && isBathtubFullOfWater)
		{
			if(characterOnBathTub.InteractableCharacter.IsBoy)
			{
				for(int i = 0; i < BoyClothes.Length; i++)
				{
					// Skipping active clothes keeps repeated calls from respawning items that are
					// already out.
					if(!BoyClothes[i].gameObject.activeSelf)
					{
						BoyClothes[i].Respawn();
					}
				}
			}
			else
			{
				for(int i = 0; i < GirlClothes.Length; i++)
				{
					if(!GirlClothes[i].gameObject.activeSelf)
					{
						GirlClothes[i].Respawn();
					}
				}
			}
		}
	}

	private void Start()
	{
		WaterEffect.SetActive(false);

		for(int i = 0; i < BoyClothes.Length; i++)
		{
			// Clothes appear only later, through CheckIfShouldReleaseClothes.
			BoyClothes[i].Die();
		}

		for(int i = 0; i < GirlClothes.Length; i++)
		{
			GirlClothes[i].Die();
		}
	}
}
