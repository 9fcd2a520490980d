/*
 * Fills a grid of promoted-app tiles from the loaded ad bundle and opens the popup only once that
 * fill has succeeded. Show calls LoadAds, which returns early while the bundle is not loaded,
 * leaving isAdLoaded false so nothing opens. Otherwise each child of adsGroup is matched by index
 * to a unit, and the scroll content is then sized to the number of visible tiles.
 */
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
		LoadAds();
		if(isAdLoaded) Show(playSound:true);
	}

	public void OnTapCloseButton()
	{
		Close(playSound:true);
	}

	private void LoadAds()
	{
		AdBundleLoader loader = GameManager.instance.adBundleLoader;
		if(!loader.isAdBundleLoaded) return;

		SupportedLanguage language = GameManager.instance.languageKit.GetLanguage();
		for(int i = 0 ; i < adsGroup.childCount ; i++)
		{
			MoreAppsAd ad = adsGroup.GetChild(i).GetComponent<MoreAppsAd>();
			// Children past the end of the unit list get null and are hidden; units beyond the
			// child count are never shown.
			MoreAppsUnit unit = i < loader.moreAppsUnits.Count ? loader.moreAppsUnits[i] : null;
			ad.gameObject.SetActive(unit != null);
			if(unit == null) continue;

			ad.Id = unit.appId;
			ad.icon.sprite = unit.icon;
			// Spanish and Portuguese pick their own texts; any other language falls back to
			// English.
			ad.title.text = language == SupportedLanguage.Spanish ? unit.titleES : language == SupportedLanguage.Portuguese ? unit.titleBR : unit.titleEN;
			ad.subtitle.text = language == SupportedLanguage.Spanish ? unit.subtitleES : language == SupportedLanguage.Portuguese ? unit.subtitleBR : unit.subtitleEN;
			// Android links by androidAppId; every other platform builds its store link from
			// iosAppId.
			if(Application.platform == RuntimePlatform.Android) ad.AppLink = "market://details?id=" + unit.androidAppId;
			else ad.AppLink = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?pt=PROVIDER_TOKEN&ct=MoreAppsPopup-" + GameManager.instance.appDefinition.appNameID + "&id=" + unit.iosAppId + "&mt=8";
		}

		CalculateScrollBounds();
		isAdLoaded = true;
	}

	private void CalculateScrollBounds()
	{
		int childrenActive = 0;
		for(int i = 0 ; i < adsGroup.childCount ; i++)
		{
			if(adsGroup.GetChild(i).gameObject.activeSelf) childrenActive++;
		}

		// Landscape packs three tiles per row, e.g. 7 active tiles give 3 rows and a height of
		// 410*2*3+40 = 2500.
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

		// Portrait stacks one tile per row, e.g. 7 tiles give 410*7+50 = 2920 at width 1120.
		if(Screen.height > Screen.width) //Vertical
		{
			padding = 50;
			newSizeDelta = new Vector2(1120, 410 * childrenActive + padding);
		}
		
		adsGroup.sizeDelta = newSizeDelta;
	}
}
