// Stand-in for the ad-bundle service: loads a small catalogue of the studio's other apps from AdBundle/catalogue.json, art left blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class MoreAppsUnit
{
    public string appId;
    public Sprite icon;
    public string titleEN;
    public string titleES;
    public string titleBR;
    public string subtitleEN;
    public string subtitleES;
    public string subtitleBR;
    public string iosAppId;
    public string androidAppId;
}

public struct FullScreenAd
{
    public string appId;
    public string adName;
    public Sprite adSprite;
}

public class AdBundleLoader : MonoBehaviour
{
    public float downloadSeconds = 0.5f; // stands for the bundle's download
    public List<MoreAppsUnit> moreAppsUnits = new List<MoreAppsUnit>();
    public List<FullScreenAd> fullScreenAds = new List<FullScreenAd>();

    public bool isAdBundleLoaded { get; private set; }

    public static string CataloguePath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "AdBundle", "catalogue.json"); }
    }

    private void Start()
    {
        StartCoroutine(Download());
    }

    private IEnumerator Download()
    {
        yield return new WaitForSeconds(downloadSeconds);
        Load(File.ReadAllText(CataloguePath));
    }

    public void Load(string json)
    {
        moreAppsUnits.Clear();
        fullScreenAds.Clear();
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            foreach (JsonElement e in doc.RootElement.GetProperty("moreApps").EnumerateArray())
            {
                string id = Text(e, "appId");
                moreAppsUnits.Add(new MoreAppsUnit
                {
                    appId = id, icon = Sprite.Create(id + "_Icon", 512, 512),
                    titleEN = Text(e, "titleEN"), titleES = Text(e, "titleES"), titleBR = Text(e, "titleBR"),
                    subtitleEN = Text(e, "subtitleEN"), subtitleES = Text(e, "subtitleES"), subtitleBR = Text(e, "subtitleBR"),
                    iosAppId = Text(e, "iosAppId"), androidAppId = Text(e, "androidAppId")
                });
            }
            foreach (JsonElement e in doc.RootElement.GetProperty("fullScreenAds").EnumerateArray())
            {
                string name = Text(e, "adName");
                fullScreenAds.Add(new FullScreenAd { appId = Text(e, "appId"), adName = name, adSprite = Sprite.Create(name, 1920, 1080) });
            }
        }
        isAdBundleLoaded = true;
    }

    private static string Text(JsonElement e, string name)
    {
        JsonElement v;
        return e.TryGetProperty(name, out v) ? v.GetString() : null;
    }

    public MoreAppsUnit GetMoreAppsUnitForButton()
    {
        return moreAppsUnits.Count == 0 ? null : moreAppsUnits[UnityEngine.Random.Range(0, moreAppsUnits.Count)];
    }

    public MoreAppsUnit GetMoreAppsUnit(string appId)
    {
        return moreAppsUnits.Find(u => u.appId == appId);
    }

    // One of the ads whose app is in the catalogue and that the player has not already followed (FullScreenPopup marks it -1).
    public FullScreenAd GetFullScreenAd()
    {
        List<FullScreenAd> open = fullScreenAds.FindAll(a => GetMoreAppsUnit(a.appId) != null
            && PlayerPrefs.GetInt("FullScreenAd_" + Application.version + "_" + a.appId, 0) != -1);
        return open.Count == 0 ? new FullScreenAd() : open[UnityEngine.Random.Range(0, open.Count)];
    }
}
