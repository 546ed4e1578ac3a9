// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init works, a login, a graph call and
// a payment are refused, app events are dropped.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public enum ShareDialogMode
    {
        WEB
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }

        public string UserId { get; internal set; }
    }

    internal sealed class RefusedResult : ILoginResult, IGraphResult, IPayResult
    {
        public string Error => "Refused: no Facebook in this player";
        public bool Cancelled => false;
        public string RawResult => string.Empty;
        public IDictionary<string, object> ResultDictionary => new Dictionary<string, object>();
        public AccessToken AccessToken => null;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Fixed at false in this stub, where the real SDK reports true once a user's access token
        /// is held.
        /// </summary>
        public static bool IsLoggedIn => false;

        /// <summary>
        /// Always empty in this stub, where the real SDK gives the configured app id.
        /// </summary>
        public static string AppId => string.Empty;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // Marks the SDK ready and runs onInitComplete at once, before Init returns, where the
            // real SDK finishes loading later; onHideUnity is never called here.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(new RefusedResult());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(new RefusedResult());
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            callback?.Invoke(new RefusedResult());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode { get; set; }
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                callback?.Invoke(new RefusedResult());
            }
        }
    }
}
