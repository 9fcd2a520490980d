/*
 * One tile in the more-apps list; a tap posts analytics with its Id and opens AppLink only after
 * the parental gate succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreAppsAd : MonoBehaviour {
	public Image icon;
	public GameObject newBadge;
	public Text title;
	public Text subtitle;

	[HideInInspector] public string AppLink;
    [HideInInspector] public string Id;

    public void OnTap () {
        GameManager.instance.analyticsKit.Post("TapOnMoreAppsAd", new Dictionary<string, object>() { { "SelectedAd", Id } });
        
		UIController.instance.parentalGate.Show("TapOnMoreAppsAd", () => Application.OpenURL(AppLink));
	}
}
