using UnityEngine;
using DG.Tweening;

/// <summary>
/// The curtain that covers the screen while the game opens; HideWithDelay fades it out and then
/// switches it off.
/// </summary>
public class CalviLioCurtain : MonoBehaviour
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	public CanvasGroup curtainGroup;
	public float fadeDuration = 0.5f;

	// ------------------------------------------------------------------------
	// Public methods --
	public void HideWithDelay (float delay = 0.25f)
	{
		if (curtainGroup == null) { curtainGroup = GetComponent<CanvasGroup> (); }
		curtainGroup.DOKill ();
		curtainGroup.DOFade (0f, fadeDuration).SetDelay (delay).SetEase (Ease.OutQuad).OnComplete (() => {
			gameObject.SetActive (false);
		});
	}
}
