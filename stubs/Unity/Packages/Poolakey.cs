// Stands in for Cafe Bazaar's Poolakey billing: Connect succeeds; Purchase always answers unpaid (a failed result).
using System;
using System.Threading.Tasks;
using Bazaar.Data;
using Bazaar.Poolakey.Data;

namespace Bazaar.Data
{
    public enum Status { Success, Failure }

    public class Result<T>
    {
        public Status status;
        public string message;
        public T data;
        public Result(Status status, string message, T data = default) { (this.status, this.message, this.data) = (status, message, data); }
        public override string ToString() => $"{status}: {message}";
    }
}

namespace Bazaar.Poolakey.Data
{
    public class SKUDetails
    {
        public enum Type { inApp, subscription }
    }

    public class PurchaseInfo
    {
        public enum State { Bought, Refunded, Consumed }
        public string purchaseToken, productId;
        public State purchaseState;
    }
}

namespace Bazaar.Poolakey
{
    public class SecurityCheck
    {
        public static SecurityCheck Disable() => new SecurityCheck();
    }

    public class PaymentConfiguration
    {
        public PaymentConfiguration(SecurityCheck securityCheck) { }
    }

    public class Payment
    {
        public Payment(PaymentConfiguration configuration) { }
        /// <summary>
        /// A fixed string, not a library version.
        /// </summary>
        public string version => "stand-in";

        static Task<Result<T>> Answer<T>(Result<T> r, Action<Result<T>> callback) { callback?.Invoke(r); return Task.FromResult(r); }

        public Task<Result<bool>> Connect(Action<Result<bool>> callback = null) =>
            Answer(new Result<bool>(Status.Success, "Connected", true), callback);
        public Task<Result<PurchaseInfo>> Purchase(string productId, SKUDetails.Type type, Action<Result<PurchaseInfo>> onStart = null,
            Action<Result<PurchaseInfo>> callback = null, string payload = null, string dynamicPriceToken = null) =>
            Answer(new Result<PurchaseInfo>(Status.Failure, "Purchase of " + productId + " was not paid"), callback);
        /// <summary>
        /// Consume always fails here, whatever the token, while Poolakey consumes a bought purchase
        /// through the store.
        /// </summary>
        public Task<Result<bool>> Consume(string purchaseToken, Action<Result<bool>> callback = null) =>
            Answer(new Result<bool>(Status.Failure, "Nothing to consume", false), callback);
        public void Disconnect() { }
    }
}
