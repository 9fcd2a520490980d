// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and its generated tangle classes.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    // The stand-in's generated key holders: they hide nothing, so they hold no data and decode nothing.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    // Accepts only receipts issued by this process's StandInStore (HMAC-SHA256 with a key made at process start).
    public class CrossPlatformValidator
    {
        private static readonly byte[] key = RandomNumberGenerator.GetBytes(32);
        private readonly string bundleId;

        /// <summary>
        /// Both key arguments are ignored here; Unity IAP uses them to check Google Play signatures
        /// and Apple receipts.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            bundleId = appBundleId;
        }

        internal static string Issue(string productId, string transactionId)
        {
            bool apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
            string store = apple ? "AppleAppStore" : "GooglePlay";
            string date = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            string payload = JsonSerializer.Serialize(new { packageName = Application.identifier, productId, transactionId, purchaseTime = date });
            return JsonSerializer.Serialize(new { Store = store, TransactionID = transactionId, Payload = payload, Signature = Sign(payload) });
        }

        private static string Sign(string payload)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(payload)));
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (JsonDocument outer = JsonDocument.Parse(unityIAPReceipt))
                {
                    string payload = outer.RootElement.GetProperty("Payload").GetString();
                    byte[] given = Convert.FromBase64String(outer.RootElement.GetProperty("Signature").GetString());
                    if (!CryptographicOperations.FixedTimeEquals(given, Convert.FromBase64String(Sign(payload))))
                    {
                        // Every rejection here throws the base IAPSecurityException; Unity IAP
                        // throws subclasses such as InvalidSignatureException and
                        // InvalidBundleIdException, so handlers written for those subclasses never
                        // run against this stub.
                        throw new IAPSecurityException("Receipt signature is invalid");
                    }
                    using (JsonDocument inner = JsonDocument.Parse(payload))
                    {
                        JsonElement p = inner.RootElement;
                        if (p.GetProperty("packageName").GetString() != bundleId)
                        {
                            throw new IAPSecurityException("Receipt is for another application");
                        }
                        DateTime date = DateTime.Parse(p.GetProperty("purchaseTime").GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                        return new IPurchaseReceipt[] { new Receipt(p.GetProperty("productId").GetString(), p.GetProperty("transactionId").GetString(), date) };
                    }
                }
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Receipt could not be read: " + e.Message);
            }
        }

        private class Receipt : IPurchaseReceipt
        {
            public string productID { get; private set; }
            public string transactionID { get; private set; }
            public DateTime purchaseDate { get; private set; }

            public Receipt(string productId, string transactionId, DateTime date)
            {
                productID = productId;
                transactionID = transactionId;
                purchaseDate = date;
            }
        }
    }
}
