// Stand-in for the Dordevel plugin's ad-network layer (namespaces Dordevel.Common and Networks): each network's
// interstitial loads at once when asked and records how often it was shown.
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
        public int ShownCount;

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
            ShownCount++;
            Loaded = false;
        }
    }

    public class NetworkSingleton
    {
        private readonly Interstitial interstitial = new Interstitial();

        public NetworkSingleton(AdNetwork network)
        {
            Network = network;
        }

        public AdNetwork Network { get; private set; }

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
                wrapper = new NetworkSingleton(network);
                wrappers.Add(network, wrapper);
            }
            return wrapper;
        }
    }
}
