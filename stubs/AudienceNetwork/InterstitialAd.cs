// Stand-in for Facebook's Audience Network interstitial ad: it loads and shows at once; nothing is fetched.
namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public class InterstitialAd
    {
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick;
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;
        public InterstitialAd(string placementId) { }
        public void Register(UnityEngine.GameObject gameObject) { }
        /// <summary>
        /// InterstitialAdDidFailWithError is never raised here, while the real ad reports load
        /// failures through it.
        /// </summary>
        public void LoadAd() { UnityEngine.Engine.Post(() => InterstitialAdDidLoad?.Invoke()); }
        public bool Show() { System.Console.Out.WriteLine("[ads] audience network interstitial shown"); InterstitialAdWillLogImpression?.Invoke(); return true; }
        public void Dispose() { }
    }
}
