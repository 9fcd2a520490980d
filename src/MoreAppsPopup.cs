using UnityEngine;
using UnityEngine.UI;
using ZenraNia;

public class MoreAppsPopup : PopupUIManagerWindowBase
{
	public RectTransform           moreAppsRectTransform;
	public CanvasGroup             moreAppsPopupCanvasGroup;
	public RectTransform           adsGroup;
	private bool                   isAdLoaded;

	public void Show()
	{
	}

	public void OnTapCloseButton()
	{
		Close(playSound:true);
	}

	private void LoadAds()
	{
	}

	/// <summary>
	/// Sizes the scroll content from the number of active ad entries.
	/// </summary>
	private void CalculateScrollBounds()
	{
		int childrenActive = 0;
		for(int i = 0 ; i < adsGroup.childCount ; i++)
		{
			if(adsGroup.GetChild(i).gameObject.activeSelf) childrenActive++;
		}

		// Landscape rows: 1 to 3 entries give 1 row, 4 to 6 give 2, 7 to 9 give 3, more than 9
		// give 4. Example: 5 entries give 410 * 2 * 2 + 40 = 1680 high.
		float numberOfRows = 1f;
		if(childrenActive > 9)
		{
			numberOfRows = 4;
		}
		else if(childrenActive > 6)
		{
			numberOfRows = 3;
		}
		else if(childrenActive > 3)
		{
			numberOfRows = 2;
		}

		float padding = 40;
		Vector2 newSizeDelta = new Vector2(1900 , 410 * 2 * numberOfRows + padding);

		// Portrait stacks one entry per 410 units instead, e.g. 5 entries give 2100 high.
		if(Screen.height > Screen.width) //Vertical
		{
			padding = 50;
			newSizeDelta = new Vector2(1120, 410 * childrenActive + padding);
		}
		
		adsGroup.sizeDelta = newSizeDelta;
	}
}
