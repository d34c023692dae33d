// Stand-in for Plugin.InAppBilling: a store that offers "am3" and answers unpaid. Only a test's own
// call to AnswersPaid makes it answer paid.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, InAppPurchaseConsumable }
    public enum PurchaseState { Purchased, Refunded }
    public class InAppBillingPurchaseException : System.Exception { }
    public class InAppBillingProduct { public string LocalizedPrice; }

    public class InAppBillingPurchase
    {
        public PurchaseState State;
        public string TransactionIdentifier;
    }

    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        bool paid;

        public void AnswersPaid(bool paid) => this.paid = paid;

        // The store answers later, as over the network.
        public async Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            await Task.Yield();
            return true;
        }

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Where(id => id == "am3").Select(id => new InAppBillingProduct { LocalizedPrice = "990 Ft" }));

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType) =>
            Task.FromResult(paid ? new InAppBillingPurchase { State = PurchaseState.Purchased, TransactionIdentifier = "teszt" } : null);

        public Task<bool> FinalizePurchaseAsync(params string[] transactionIdentifier) => Task.FromResult(paid);

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(paid ? new[] { new InAppBillingPurchase { State = PurchaseState.Purchased } }.AsEnumerable() : new InAppBillingPurchase[0]);
    }
}
