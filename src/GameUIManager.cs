using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves the game's own UI: the cinema bars of the introduction, the title's UI group and the
/// button that offers the full version.
/// </summary>
public class GameUIManager : Singleton<GameUIManager>
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	[Header ("--- Introduction Bars ---")]
	// Anchored to the top edge: y = 0 shows it, y = introBarsHeight hides it above the screen.
	public RectTransform topIntroBar;
	// Anchored to the bottom edge: y = 0 shows it, y = -introBarsHeight hides it below the screen.
	public RectTransform bottomIntroBar;
	public float introBarsHeight = 160f;
	public float introBarsDuration = 0.8f;

	[Space (20)]
	[Header ("--- Game Title ---")]
	public CanvasGroup gameTitleGroup;

	[Space (20)]
	[Header ("--- Full Version ---")]
	public GameObject buyFullVersionButton;

	// ------------------------------------------------------------------------
	// Public methods --
	public void ShowGameIntroBars ()
	{
		MoveIntroBar (topIntroBar, introBarsHeight, 0f, true);
		MoveIntroBar (bottomIntroBar, -introBarsHeight, 0f, true);
	}

	public void HideGameIntroBars ()
	{
		MoveIntroBar (topIntroBar, 0f, introBarsHeight, false);
		MoveIntroBar (bottomIntroBar, 0f, -introBarsHeight, false);
	}

	public void HideGameTitle ()
	{
		if (gameTitleGroup == null) { return; }
		// Off at once, so a quick return to the title (GameTitleController.Show) is not undone later.
		gameTitleGroup.gameObject.SetActive (false);
	}

	public void HideBuyFullVersion ()
	{
		if (buyFullVersionButton != null) { buyFullVersionButton.SetActive (false); }
	}

	// ------------------------------------------------------------------------
	// Internal logic --
	void MoveIntroBar (RectTransform bar, float fromY, float toY, bool isShowing)
	{
		if (bar == null) { return; }
		bar.DOKill ();
		// Showing starts from off screen; hiding starts from wherever the bar is.
		if (isShowing)
		{
			bar.gameObject.SetActive (true);
			bar.anchoredPosition = new Vector2 (bar.anchoredPosition.x, fromY);
		}
		Tweener move = bar.DOAnchorPos (new Vector2 (bar.anchoredPosition.x, toY), introBarsDuration).SetEase (Ease.OutQuad);
		if (!isShowing) { move.OnComplete (() => bar.gameObject.SetActive (false)); }
	}
}
