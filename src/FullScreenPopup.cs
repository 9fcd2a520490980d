/*
 * Shows a full-screen promotion for another app, fetched from the ad bundle loader, with its icon,
 * a localized title and subtitle, and a store link. Show fills the popup first and opens it only
 * if loading reached its end. Close and download taps post analytics tagged with the ad's app id
 * and name. Download goes through the parental gate before the app leaves for the store.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZenraNia;

public class FullScreenPopup : PopupUIManagerWindowBase {
    public CanvasGroup fullScreenPopupCanvasGroup;
    public Image image;
    public Image icon;
    public Text titleLabel;
    public Text subtitleLabel;

    /// <summary>
    /// Store URL built in LoadPopupImages for the current platform and opened after the parental
    /// gate succeeds.
    /// </summary>
    private string adLink;
    private FullScreenAd fullScreenAd;
    /// <summary>
    /// Set to true only on the last line of LoadPopupImages, so it stays false when no ad was
    /// found.
    /// </summary>
    private bool isAdLoaded;

    public void Show() {
        isAdLoaded = false;
        LoadPopupImages();
        if (isAdLoaded)
            Show(playSound: true);
    }

    public void OnTapCloseButton() {
        if (!isTapAllowed)
            return;

        isTapAllowed = false;

        GameManager.instance.analyticsKit.Post("Popup_CloseButton", new System.Collections.Generic.Dictionary<string, object> { { "AdVersion", fullScreenAd.appId + " - Version: " + fullScreenAd.adName } });
        Close();
    }

    public void OnTapDownloadButton() {
        if (!isTapAllowed)
            return;

        GameManager.instance.analyticsKit.Post("Popup_DownloadButton", new System.Collections.Generic.Dictionary<string, object> { { "AdVersion", fullScreenAd.appId + " - Version: " + fullScreenAd.adName } });

        Action onParentalGatePopupSuccess = () => {
            // Stores -1 under a key made of the app version and the advertised app id, then blocks
            // further taps on this popup before opening the store.
            PlayerPrefs.SetInt("FullScreenAd_" + Application.version + "_" + fullScreenAd.appId, -1);
            isTapAllowed = false;
            Application.OpenURL(adLink);
        };

        UIController.instance.parentalGate.Show("SingleAppPopup", onParentalGatePopupSuccess);
    }

    private void LoadPopupImages() {
        // Loading the FullScreenAd Information
        fullScreenAd = GameManager.instance.adBundleLoader.GetFullScreenAd();

        // If no Ad found, don't continue.
        if (fullScreenAd.adName == null)
            return;

        // Setting the Image
        image.sprite = fullScreenAd.adSprite;

        // Getting all sub info
        MoreAppsUnit moreApps = GameManager.instance.adBundleLoader.GetMoreAppsUnit(fullScreenAd.appId);

        icon.sprite = moreApps.icon;

        SupportedLanguage currentLanguage = GameManager.instance.languageKit.GetLanguage();

        // Only English, Spanish and Portuguese are handled; for any other language the labels keep
        // whatever text they already had.
        if (currentLanguage == SupportedLanguage.English) {
            titleLabel.text = moreApps.titleEN;
            subtitleLabel.text = moreApps.subtitleEN;
        } else if (currentLanguage == SupportedLanguage.Spanish) {
            titleLabel.text = moreApps.titleES;
            subtitleLabel.text = moreApps.subtitleES;
        } else if (currentLanguage == SupportedLanguage.Portuguese) {
            titleLabel.text = moreApps.titleBR;
            subtitleLabel.text = moreApps.subtitleBR;
        }

        // iOS players and the macOS editor get an App Store link carrying the appNameID and
        // iosAppId. Android gets a market link, and any other platform leaves adLink unchanged.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
            adLink = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?pt=PROVIDER_TOKEN&ct=SingleAppPopup-" +  GameManager.instance.appDefinition.appNameID + "&id="+ moreApps.iosAppId +"&mt=8";
        } else if (Application.platform == RuntimePlatform.Android) {
            adLink = "market://details?id=" + moreApps.androidAppId;
        }

        // Set When Ad Is Ready
        isAdLoaded = true;
    }
}
