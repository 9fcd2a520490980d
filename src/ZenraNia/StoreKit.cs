/*
 * Wraps Unity IAP for the single product named by the app definition's inAppId and keeps the
 * full-version flag in step with it. Start restores the flag from PlayerPrefs and begins store
 * initialization; OnInitialized stores the controller and marks the store available, which
 * purchases, prices and restores depend on. A purchase runs AskToBuy, the parental gate,
 * BuyProductID and then ProcessPurchase, which validates the receipt and calls OnPurchaseSuccess
 * to save the flag and raise onStorePurchaseSuccess. The loading window opened before a purchase
 * or restore is closed by ProcessPurchase, OnPurchaseFailed or the restore timeout.
 */
namespace ZenraNia
{
	using UnityEngine;
	using UnityEngine.Purchasing;
	using System;
	using System.Collections;
	using UnityEngine.Purchasing.Security;

	public class StoreKit : MonoBehaviour, IStoreListener
	{
		////////////////////////////////
		// KIT SETTINGS
		////////////////////////////////

		public bool debugStoreKit;
		/// <summary>
		/// Raised from OnPurchaseSuccess after the full-version flag is saved; when nothing has
		/// subscribed it stays null and is skipped.
		/// </summary>
		public Action onStorePurchaseSuccess;
		public Action onStoreRefund;

        [Space(8f), Header(" --- Text Localizations --- ")]
        public LocalizedTextCollection thankYouText;
        public LocalizedTextCollection messageText;
        public LocalizedTextCollection onlyForParentsText;
        public LocalizedTextCollection askToBuyText;
        public LocalizedTextCollection errorValidatingText;
        public LocalizedTextCollection storeNotAvailableText;
        public LocalizedTextCollection noText;
        public LocalizedTextCollection yesText;

		////////////////////////////////
		// CODE
		////////////////////////////////
		
		public bool isStoreAvailable { get; private set; }
		/// <summary>
		/// Static, so the controller set by OnInitialized is shared by every StoreKit instance;
		/// Start skips initialization while it is non-null.
		/// </summary>
		private static IStoreController storeController; // The Unity Purchasing system.
		private static IExtensionProvider storeExtensionProvider; // The store-specific Purchasing subsystems.

        private bool storeKitInitalized = false;
        /// <summary>
        /// Set by ProcessPurchase and cleared by RestorePurchases; CheckIfRestoreSuccess reads it
        /// after its wait to decide whether a restored purchase arrived.
        /// </summary>
        private bool isPurchaseFound = false;

        /// <summary>
        /// Timeout for an Apple restore. After 5 seconds of scaled game time with no purchase
        /// reaching ProcessPurchase, it closes the loading window and reports that nothing was
        /// found. If a purchase did arrive, ProcessPurchase has already closed the window.
        /// </summary>
        private IEnumerator CheckIfRestoreSuccess()
        {
            yield return new WaitForSeconds(5);

            // If after 5 seconds the purchase has not being found
            // Then we show the "purchase not found"
            if (!isPurchaseFound)
            {
                UIController.instance.loadingWindow.Close();
                UIController.instance.infoTextWindow.Show(messageText.localizedText, "Purchases not found");
            }
        }

		public void RestorePurchases () {
			
			// If OnInitialized never ran, the restore stops here with only a debug log, and the
			// user gets no message.
			if (!isStoreAvailable) {
				if (debugStoreKit)
					Debug.Log ("<color=green>StoreKit: Restore purchased failed. Not Initialized</color>");
				return;
			}

			// iPhone and macOS players restore through the Apple extension, Android checks the
			// local receipt, and any other platform only logs.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
                if (debugStoreKit)
                    Debug.Log("<color=green>StoreKit: Restoring purchases</color>");

                // Fetch the Apple store-specific subsystem.
                UIController.instance.loadingWindow.Show();
				var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();

                // Cleared before the timeout starts, so a purchase seen earlier in the session
                // cannot make this restore look successful.
                isPurchaseFound = false;
                StartCoroutine(CheckIfRestoreSuccess());

                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // Restored products arrive through ProcessPurchase, one call each, so this
                    // result only feeds the log; the user-facing outcome comes from
                    // ProcessPurchase or the timeout.
                    if (debugStoreKit)
                        Debug.Log("<color=green>StoreKit: Purchases retrieved, if this is the last message, no purchases found.</color>");
                });
			} else if (Application.platform == RuntimePlatform.Android) {
				// On Android the product's stored receipt is validated locally. Success unlocks
				// the full version through OnPurchaseSuccess without the thank-you window that
				// ProcessPurchase shows.
				Product product = storeController.products.WithID(GameManager.instance.appDefinition.inAppId);

                // If we find the product on the Google Play account
                if (product.hasReceipt && IsReceiptValid(product.receipt)) {
                    OnPurchaseSuccess();
                } else {
                    if (debugStoreKit)
                        Debug.Log("<color=green>StoreKit: Restore purchased failed. No purchases found</color>");

                    UIController.instance.infoTextWindow.Show("Error", "Not purchases found");
                }
			}
			else {
				if (debugStoreKit)
					Debug.Log ("<color=green>StoreKit: Restore purchased failed. Not Supported</color>");
			}
		}

        /// <summary>
        /// Validates against the bundled Google Play and Apple tangle data and the app identifier,
        /// returning true only when a decoded receipt is for inAppId. A security exception counts
        /// as invalid.
        /// </summary>
        private bool IsReceiptValid(string receipt) {
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            try {
                var result = validator.Validate(receipt);

                foreach (IPurchaseReceipt productReceipt in result) {
                    if (productReceipt.productID == GameManager.instance.appDefinition.inAppId)
                        return true;
                }
            }
            catch (IAPSecurityException) {
                return false;
            }

            return false;
        }

        /// <summary>
        /// "No" leads to OnUserRefusedToBuy and "yes" to OnUserAgreedToBuy, each run by InfoWindow
        /// after it closes.
        /// </summary>
        public void AskToBuy() {
            UIController.instance.infoTextWindow.Show(onlyForParentsText.localizedText, askToBuyText.localizedText, noText.localizedText, OnUserRefusedToBuy, yesText.localizedText, OnUserAgreedToBuy);
        }
		
		/// <summary>
		/// Starts a purchase once the store is initialized. The loading window opened here is
		/// closed by ProcessPurchase or OnPurchaseFailed. A missing or unavailable product only
		/// logs, and an uninitialized store shows the store-not-available message.
		/// </summary>
		public void BuyProductID (string productId) {

			if (isStoreAvailable) {
				Product product = storeController.products.WithID(productId);

              // If the look up found a product for this device's store
              // and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase) {
                    UIController.instance.loadingWindow.Show();
                    storeController.InitiatePurchase(product);

					if (debugStoreKit)
						Debug.Log("<color=green>StoreKit: Initializing Purchase</color>");
				} else {
					if (debugStoreKit)
						Debug.Log ("<color=green>StoreKit: Product not found / not available</color>");
				}
				
			} else {
                GameManager.instance.analyticsKit.Post("PurchaseProcess_StoreNoteAvailable");
                UIController.instance.infoTextWindow.Show(messageText.localizedText, storeNotAvailableText.localizedText);

				if (debugStoreKit)
					Debug.Log("<color=green>StoreKit: Buying product with Store not available</color>");
			}
		}

		/// <summary>
		/// Returns the store's localized price text for the app definition's inAppId once the store
		/// is available, and the literal "Buy" before that.
		/// </summary>
		public string GetProductPrice(string productID) {
			
			if (isStoreAvailable) {
                Product product = storeController.products.WithID(GameManager.instance.appDefinition.inAppId);
                return product.metadata.localizedPriceString;
			}

			return "Buy";
		}

        /// <summary>
        /// The purchase starts only if the parental gate also succeeds after the confirmation.
        /// </summary>
        private void OnUserAgreedToBuy() {
            GameManager.instance.analyticsKit.Post("BuyFullVersion_Agreed");
            UIController.instance.parentalGate.Show("BuyFullVersion", () => BuyProductID(GameManager.instance.appDefinition.inAppId));
        }

        /// <summary>
        /// Declining opens the more-apps popup.
        /// </summary>
        private void OnUserRefusedToBuy() {
            GameManager.instance.analyticsKit.Post("BuyFullVersion_Refused");
            UIController.instance.moreAppsPopup.Show();
        }

        private void OnPurchaseRefund() {
            GameManager.instance.analyticsKit.Post("PurchaseProcess_Refunded");
            PlayerPrefs.SetString("Bundle", "refunded");
            GameManager.instance.appDefinition.isFullVersion = false;

            if (onStoreRefund != null) {
                onStoreRefund();

                if (debugStoreKit) {
                    // Printing which classes are listening to the Refund Event
                    String debugInfo = "<color=green>StoreKit Refund Event Raised</color>\n";
                    debugInfo += "List of Delegates Listening:\n";

                    // Cycle all delegates listening to our EventHandler
                    for (var i = 0; i < onStoreRefund.GetInvocationList().Length; i++) {
                        debugInfo += " ---> " + onStoreRefund.GetInvocationList()[i].Target.ToString() + "\n";
                    }

                    debugInfo += "End of Delegates List";

                    Debug.Log(debugInfo);
                }
            }
        }

		/// <summary>
		/// Saves the protection key under "Bundle" and writes PlayerPrefs to disk at once, so Start
		/// can restore isFullVersion on the next launch. It then sets the flag and raises the
		/// success event.
		/// </summary>
		private void OnPurchaseSuccess() {
            GameManager.instance.analyticsKit.Post("PurchaseProcess_Success");

            PlayerPrefs.SetString("Bundle", GameManager.instance.appDefinition.fullVersionProtectionKey);
			PlayerPrefs.Save();
            GameManager.instance.appDefinition.isFullVersion = true;
            
            // If there is at least on subscriber to the event
            // raise the event for onStorePurchaseSucess
            if (onStorePurchaseSuccess != null) {
                onStorePurchaseSuccess();

                // If debug mode is on, provide
                // a log for each listener to the
                // StorePurchaseEvent
                if (debugStoreKit) {
                    // Printing which classes are listening to the StorePurchase event
                    String debugInfo = "<color=green>StoreKit Purchase Success Event Raised</color>\n";
                    debugInfo += "List of Delegates Listening:\n";

                    // Cycle all delegates listening to our EventHandler
                    for (var i = 0; i < onStorePurchaseSuccess.GetInvocationList().Length; i++) {
                        debugInfo += " ---> " + onStorePurchaseSuccess.GetInvocationList()[i].Target.ToString() + "\n";
                    }

                    debugInfo += "End of Delegates List";

                    Debug.Log(debugInfo);
                }

            }
		}

		///////////////////////////////////////////
		// IAP STORE KIT
		///////////////////////////////////////////
		
		PurchaseProcessingResult IStoreListener.ProcessPurchase (PurchaseEventArgs args) {

            // Unity IAP calls this for each new or restored purchase. Marking isPurchaseFound
            // first stops the restore timeout from reporting nothing found. The loading window
            // from BuyProductID or RestorePurchases is closed before validation.
            var validPurchase = false;
            isPurchaseFound = true;
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            if (UIController.instance.loadingWindow.isLoading) {
                UIController.instance.loadingWindow.Close();
            }

            try {
                // On IOS, Google Receipt will be null and will return error for the debug message
                var result = validator.Validate(args.purchasedProduct.receipt);

                // Any receipt entry whose productID equals inAppId makes the purchase valid;
                // entries for other products are only logged.
                foreach (IPurchaseReceipt productReceipt in result) {
                    if (productReceipt.productID == GameManager.instance.appDefinition.inAppId) {
                        validPurchase = true;
                    }

                    if (debugStoreKit) {
                        string receiptDetails = "<color=green>StoreKit: Receipt validation success, contents:</color> \n";
                        receiptDetails += "Product ID: " + productReceipt.productID + "\n";
                        receiptDetails += "Purchase Date: " + productReceipt.purchaseDate + "\n" ;
                        receiptDetails += "Transaction ID: " + productReceipt.transactionID + "\n" ;
                        Debug.Log(receiptDetails);
                    }
                }
            }
            catch (IAPSecurityException) {
                // A receipt failing the tangle checks is treated as invalid; other exception types
                // are not caught here.
                validPurchase = false;
            }

            if (validPurchase) {
                UIController.instance.infoTextWindow.Show(messageText.localizedText, thankYouText.localizedText);
                OnPurchaseSuccess();
            } else {
                if (debugStoreKit)
                    Debug.Log("<color=green>StoreKit: Invalid receipt.</color>");

                GameManager.instance.analyticsKit.Post("PurchaseProcess_ErrorValidating");
                UIController.instance.infoTextWindow.Show(messageText.localizedText, errorValidatingText.localizedText);
            }

			// Complete is returned in both cases, so Unity IAP treats the transaction as finished
			// and does not deliver it again, even after a failed validation.
			return PurchaseProcessingResult.Complete;
		}

		void IStoreListener.OnInitialized (IStoreController controller, IExtensionProvider extensions) {

			// Until this runs, isStoreAvailable is false and BuyProductID, GetProductPrice and
			// RestorePurchases take their not-available paths.
			isStoreAvailable = true;
            
			storeController = controller;
			storeExtensionProvider = extensions;

			if (debugStoreKit)
				Debug.Log ("<color=green>StoreKit: Billing Server Connected</color>");
		}
		
		void IStoreListener.OnInitializeFailed (InitializationFailureReason error) {
			// Failure only logs, so isStoreAvailable stays false and purchases report the store as
			// unavailable.
			if (debugStoreKit)
				Debug.Log ("<color=green>StoreKit: Billing Failed To Connect, Error: " + error + "</color>ƒ");
		}
		
		void IStoreListener.OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
        {
            // Ends a purchase started by BuyProductID: it closes the loading window and shows a
            // fixed "Purchase Failed" message whatever the reason.
            UIController.instance.loadingWindow.Close();
            GameManager.instance.analyticsKit.Post("PurchaseProcess_Failed");
            UIController.instance.infoTextWindow.Show(messageText.localizedText, "Purchase Failed");

			if (debugStoreKit)
				Debug.Log(string.Format("<color=green>StoreKit: OnPurchaseFailed: FAIL. </color> \nProduct: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		/// <summary>
		/// Restores the full-version flag when PlayerPrefs holds the key saved by
		/// OnPurchaseSuccess. It then starts Unity IAP initialization unless a controller already
		/// exists; OnInitialized or OnInitializeFailed answers later.
		/// </summary>
		private void Start () {
			
			// Checking if StoreKit was initialized
			if (!storeKitInitalized) {
                
				// The purchase is only valid if we're on the correct bundle and the Android or iOS store found no errors
                if (!GameManager.instance.appDefinition.isFullVersion && PlayerPrefs.GetString("Bundle") == GameManager.instance.appDefinition.fullVersionProtectionKey)
                    GameManager.instance.appDefinition.isFullVersion = true;

				storeKitInitalized = true;
			}

            // If we have not yet connected to Purchasing ...
            if (storeController == null) {
                if (storeController != null && storeExtensionProvider != null) {
                    return;
                }
                
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

                // With debugStoreKit on Android, the product is registered as Consumable, which
                // the store lets be bought repeatedly; otherwise it is NonConsumable and owned
                // once.
                if (debugStoreKit && Application.platform == RuntimePlatform.Android) {
                    builder.AddProduct(GameManager.instance.appDefinition.inAppId, ProductType.Consumable);
                } else {
                    builder.AddProduct(GameManager.instance.appDefinition.inAppId, ProductType.NonConsumable);
                }

                UnityPurchasing.Initialize(this, builder);
            }
        }

	}
}
