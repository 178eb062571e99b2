// Stand-in for the Fyber ads SDK (rewarded video). A request is answered a moment later: an ad is
// available, and once started it finishes with status OK and "CLOSE_FINISHED". The setting
// ADS_FILL (environment variable, or the host's option) changes the answer: "nofill" answers that
// no ad is available; "abort" serves the ad but the video is closed before its end
// ("CLOSE_ABORTED"); "error" serves the ad but the video ends with status Error. Every step is logged.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { REWARDED_VIDEO, INTERSTITIAL, BANNER, OFFER_WALL }
    public enum AdStatus { OK, Error }

    public class Settings { }

    public class Fyber
    {
        internal static bool started;
        public static Fyber With(string appId) => new Fyber();
        public Fyber WithSecurityToken(string securityToken) => this;
        public Settings Start() { started = true; Debug.Log("Fyber: started"); return new Settings(); }
    }

    public class RequestError
    {
        public string Description { get; internal set; }
    }

    public class AdResult
    {
        public AdStatus Status { get; internal set; }
        public string Message { get; internal set; }
        public AdFormat AdFormat { get; internal set; }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; internal set; }
        internal bool abort, error;
        public void Start()
        {
            Debug.Log("Fyber: video starts");
            FyberCallback.Raise(() => FyberCallback.AdStarted?.Invoke(this), 0f);
            FyberCallback.Raise(() =>
            {
                string message = abort ? "CLOSE_ABORTED" : error ? "ERROR" : "CLOSE_FINISHED";
                Debug.Log("Fyber: video closed, " + message);
                FyberCallback.AdFinished?.Invoke(new AdResult { Status = error ? AdStatus.Error : AdStatus.OK, Message = message, AdFormat = AdFormat });
            }, 1f);
        }
        public override string ToString() => AdFormat.ToString();
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() => new RewardedVideoRequester();
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) => this;
        public void Request()
        {
            string fill = Environment.GetEnvironmentVariable("ADS_FILL") ?? "fill";
            Debug.Log("Fyber: rewarded video requested (" + fill + ")");
            if (!Fyber.started)
                FyberCallback.Raise(() => FyberCallback.RequestFail?.Invoke(new RequestError { Description = "SDK not started" }), 0.1f);
            else if (fill == "nofill")
                FyberCallback.Raise(() => FyberCallback.AdNotAvailable?.Invoke(AdFormat.REWARDED_VIDEO), 0.1f);
            else
                FyberCallback.Raise(() => FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = AdFormat.REWARDED_VIDEO, abort = fill == "abort", error = fill == "error" }), 0.1f);
        }
    }

    public static class FyberCallback
    {
        public static Action<string> NativeError;
        public static Action<Ad> AdAvailable;
        public static Action<AdFormat> AdNotAvailable;
        public static Action<RequestError> RequestFail;
        public static Action<Ad> AdStarted;
        public static Action<AdResult> AdFinished;
        internal static void Raise(Action a, float delay) => Engine.Schedule(delay, a);
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() => Debug.Log("Fyber: integration test suite");
    }
}
