// Stand-in for the Dordevel plugin's ad-network layer (namespaces Dordevel.Common and Networks): each network's
// interstitial loads at once when asked and is spent when shown.
using System.Collections.Generic;
using Dordevel.Common;

namespace Dordevel.Common
{
    public enum AdNetwork { DordevelAds, Admob }
}

namespace Networks
{
    public class Interstitial
    {
        public bool Initialized;
        public bool Loaded;

        public void OnInitInterstitial()
        {
            Initialized = true;
        }

        public bool IsInterstitialReady()
        {
            return Initialized && Loaded;
        }

        public void OnBeginLoadInterstitial()
        {
            Loaded = Initialized;
        }

        public void ShowInterstitial()
        {
            if (!IsInterstitialReady())
            {
                return;
            }
            Loaded = false;
        }
    }

    public class NetworkSingleton
    {
        private readonly Interstitial interstitial = new Interstitial();

        public Interstitial GetInterstitial()
        {
            return interstitial;
        }
    }

    public static class NetworksFactory
    {
        private static readonly Dictionary<AdNetwork, NetworkSingleton> wrappers = new Dictionary<AdNetwork, NetworkSingleton>();

        public static NetworkSingleton GetWrapperFor(AdNetwork network)
        {
            NetworkSingleton wrapper;
            if (!wrappers.TryGetValue(network, out wrapper))
            {
                wrapper = new NetworkSingleton();
                wrappers.Add(network, wrapper);
            }
            return wrapper;
        }
    }
}
