/*
 * Project asset holding the app's identifiers and its single in-app purchase settings; StoreKit
 * and FullScreenPopup read it, and StoreKit sets isFullVersion at runtime.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "NewAppDefinition.asset", menuName = "Create App Definition")]
public class AppDefinition : ScriptableObject {
    [Header(" --- App Info --- ")]
    public string appNameID;
    public string appNameString;
    public string appID;
    public bool isFullVersion;

    [Space(20), Header(" --- In-App Info --- ")]
    public string fullVersionProtectionKey;
    public float inAppPriceUSD;
    public string inAppId;
}
