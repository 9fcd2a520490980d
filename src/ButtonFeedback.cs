/*
 * Gives a Button squash-and-stretch feedback on tap. A tap plays an optional sound, sets the scale
 * to scaleX by scaleY times its current size, and tweens it back. Only when that tween completes
 * does onTap fire. The isAnimating flag drops any tap that arrives while the tween is still
 * running.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using ZenraNia;

public class ButtonFeedback : MonoBehaviour
{
	public UnityEvent onTap;
	public AudioClip audioOnTap;

	private Button button;
	private bool isAnimating;

	public float scaleX = 0.7f;
	public float scaleY = 1.3f;
	public float transitionTime = 0.2f;
	public Ease transitionEase = Ease.OutBack;

	void Start ()
	{
		button = GetComponent<Button> ();
		button.onClick.AddListener (OnButtonTap);
	}

	void OnButtonTap ()
	{
		if (isAnimating) { return; }
		isAnimating = true;
		if (audioOnTap != null) { GameManager.instance.soundKit.PlayClip (audioOnTap, SoundKitChannel.SFX_CHANNEL); }

		// With the defaults, a 1,1,1 scale snaps to 0.7 wide and 1.3 tall and then eases back to
		// 1,1,1.
		Vector3 originalScale = transform.localScale;
		transform.localScale = new Vector3 (originalScale.x * scaleX, originalScale.y * scaleY, originalScale.z);
		transform.DOScale (new Vector3 (originalScale.x, originalScale.y, originalScale.z), transitionTime).SetEase (transitionEase).OnComplete (OnButtonFinishedAnimation);
	}

	void OnButtonFinishedAnimation ()
	{
		isAnimating = false;
		onTap.Invoke ();
	}
}
