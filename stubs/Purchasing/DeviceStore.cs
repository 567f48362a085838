// Stand-in for the phone's app store behind Unity IAP: answers a frame later, unpaid unless a test set paid.
using System;
using System.Collections;

namespace UnityEngine.Purchasing
{
    internal class DeviceStore : IStoreController, IExtensionProvider, ITransactionHistoryExtensions, IAppleExtensions
    {
        internal static string paidReceipt;
        internal static readonly AppleConfiguration configuration = new AppleConfiguration();

        private readonly IStoreListener listener;
        private PurchaseFailureDescription lastFailure;

        public ProductCollection products { get; private set; }

        internal DeviceStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            Later(() =>
            {
                string receipt = paidReceipt;
                paidReceipt = null;
                if (receipt == null)
                {
                    // No store sheet is shown: without a receipt set through
                    // AnswerNextPurchasePaid, every purchase fails as cancelled.
                    lastFailure = new PurchaseFailureDescription(product.definition.id, PurchaseFailureReason.UserCancelled, "The payment was not made");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                product.receipt = receipt;
                configuration.appReceipt = receipt;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public PurchaseFailureDescription GetLastPurchaseFailureDescription()
        {
            return lastFailure;
        }

        public StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode()
        {
            // Any earlier failure yields PaymentCancelled here, whereas a real store reports its
            // own error code for that failure.
            return lastFailure == null ? StoreSpecificPurchaseErrorCode.Unknown : StoreSpecificPurchaseErrorCode.PaymentCancelled;
        }

        // Nothing was bought to restore: the restore itself succeeds
        public void RestoreTransactions(Action<bool> callback)
        {
            Later(() => callback(true));
        }

        internal class AppleConfiguration : IAppleConfiguration
        {
            public string appReceipt { get; internal set; }
        }

        private static Answers answers;

        internal static void Later(Action answer)
        {
            if (answers == null)
            {
                answers = new GameObject("UnityPurchasing").AddComponent<Answers>();
            }
            answers.StartCoroutine(answers.Next(answer));
        }

        internal class Answers : MonoBehaviour
        {
            internal IEnumerator Next(Action answer)
            {
                yield return null;
                answer();
            }
        }
    }
}
