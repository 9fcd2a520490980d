/*
 * Plays the title screen intro. ResetAll first hides each piece or shrinks it to its starting
 * state, and Show then fades and scales the pieces in with delays from 0.1 s to 0.8 s, so the
 * whole intro finishes at about 1.5 s. Update keeps up idle motion every frame: the cloud
 * breathes, the stories logo rocks, the happy text bobs and the play button squashes. Update sets
 * the cloud's scale, the stories logo's rotation, the happy text's position and the play button's
 * scale, so Show animates other properties of those pieces.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameTitleController : MonoBehaviour
{
	public RectTransform CloudTransform;
	public Image CloudImage;

	public RectTransform RainbowTransform;
	public Image RainbowImage;

	public RectTransform HappyTransform;
	public RectTransform DaycareTransform;

    public RectTransform StoriesTransform;
	public Image StoriesImage;

	public RectTransform ButtonPlayTransform;
	public Image ButtonPlayImage;

	public void Show()
    {
		// Resets before activation, so the first visible frame already shows the hidden starting
		// state.
		ResetAll();
		gameObject.SetActive(true);

		CloudImage.DOFade(1f, 0.7f).SetEase(Ease.OutQuad);
		// Swings the cloud from its 5° reset tilt back upright, with an overshoot.
		CloudTransform.DORotate(new Vector3(0f, 0f, 0f), 1.5f).SetEase(Ease.OutBack);

		RainbowImage.DOFade(1f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.4f);
		RainbowTransform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(0.4f);

		HappyTransform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutBack).SetDelay(0.2f);
		DaycareTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);

		StoriesTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.5f);
		// Hops the stories logo to (0, −30) in a single 20-unit jump while it grows and fades in.
		StoriesTransform.DOLocalJump(new Vector3(0f, -30f, 0f), 20f, 1, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.5f);
		StoriesImage.DOFade(1f, 0.3f).SetEase(Ease.OutQuad).SetDelay(0.5f);

		// The play button only fades in, because Update controls its scale.
		ButtonPlayImage.DOFade(1f, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.8f);

	}

	private void ResetAll()
    {
		CloudImage.color = new Color(CloudImage.color.r, CloudImage.color.g, CloudImage.color.b, 0f);
		// Starting tilt that Show rotates away.
		CloudTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 5f));

		RainbowImage.color = new Color(CloudImage.color.r, CloudImage.color.g, CloudImage.color.b, 0f);
		RainbowTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		// The two title words start at zero scale and pop in from nothing.
		HappyTransform.localScale = new Vector3(0f,0f,0f);
		DaycareTransform.localScale = new Vector3(0f, 0f, 0f);

        StoriesImage.color = new Color(CloudImage.color.r, CloudImage.color.g, CloudImage.color.b, 0f);
		StoriesTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

		ButtonPlayImage.color = new Color(CloudImage.color.r, CloudImage.color.g, CloudImage.color.b, 0f);

	}

	void Update()
    {
		float cloudScaleX = 1f + (0.02f * Mathf.Sin(2f * Time.time));
		float cloudScaleY = 1f + (0.02f * Mathf.Cos(2f * Time.time));
		CloudTransform.transform.localScale = new Vector3(cloudScaleX, cloudScaleY, 1f);

		float storiesRotationZ = (2f * Mathf.Sin(3f * Time.time));
		StoriesTransform.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, storiesRotationZ));

		// Bobs the happy text by 6 units around a height of 145, one cycle about every 4.2 s.
		float happyPosY = 145f + (6f * Mathf.Cos(1.5f * Time.time));
		HappyTransform.transform.localPosition = new Vector3(0f, happyPosY, 0f);

		float playScaleX = 1f + (0.02f * Mathf.Cos(8f * Time.time));
		// X grows while y shrinks by the same amount, so the button pulses in a squash about every
		// 0.79 s.
		float playScaleY = 1f - (0.02f * Mathf.Cos(8f * Time.time));
		ButtonPlayTransform.transform.localScale = new Vector3(playScaleX, playScaleY, 1f);

	}
}
