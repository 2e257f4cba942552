/*
 * Shows interstitial ads from two networks behind one load, ready-check and show interface. The
 * constructor creates one wrapper per network through NetworksFactory and initializes its
 * interstitial; Load then asks every network to start loading. Show checks IsLoaded, then walks
 * networksQueue in order and shows the first network whose ad is ready.
 */
using System.Collections.Generic;
using Dordevel.Common;
using Networks;
using UnityEngine;

namespace Dordevel {
    public class DordevelInterstitialWrapper
    {
        private readonly Dictionary<AdNetwork, NetworkSingleton> networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        private readonly AdNetwork[] networksQueue;

        public DordevelInterstitialWrapper()
        {
            var networks = new[] {AdNetwork.DordevelAds, AdNetwork.Admob};
            foreach (var networkType in networks)
            {
                // A network listed twice is skipped, so Dictionary.Add never meets a duplicate
                // key.
                if (networkWrappers.ContainsKey(networkType))
                {
                    continue;
                }
                var networkSingleton = NetworksFactory.GetWrapperFor(networkType);
                networkSingleton.GetInterstitial().OnInitInterstitial();
                networkWrappers.Add(networkType, networkSingleton);
            }
            // The array order is the show priority: DordevelAds is tried before Admob.
            networksQueue = networks;
        }
        public bool IsLoaded
        {
            get
            {
                var isReady = false;
                // Logging is muted while polling readiness and turned back on before each return.
                Debug.logger.logEnabled = false;
                foreach (var network in networkWrappers)
                {
                    isReady|= network.Value.GetInterstitial().IsInterstitialReady();
                    // Returns on the first ready network, so later networks are not polled.
                    if (isReady)
                    {
                        Debug.logger.logEnabled = true;
                        return true;
                    }
                }
                Debug.logger.logEnabled = true;
                return isReady;
            }
        }

        public void Load()
        {
            foreach (var network in networkWrappers)
            {
                network.Value.GetInterstitial().OnBeginLoadInterstitial();
            }
        }

        public void Show()
        {
            // With no ready network, Show does nothing.
            if (!IsLoaded)
            {
                return;
            }
            for (int i = 0; i < networksQueue.Length; ++i)
            {
                var network = networksQueue[i];
                // If DordevelAds is not ready but Admob is, DordevelAds returns false and Admob is
                // shown.
                if (TryShowNetwork(network))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false when the network has no wrapper or its ad is not ready.
        /// </summary>
        private bool TryShowNetwork(AdNetwork network)
        {
            Debug.Log("Try show " + network + " interstitial");
            foreach (var wrapper in networkWrappers)
            {
                if (wrapper.Key != network)
                {
                    continue;
                }
                if (wrapper.Value.GetInterstitial().IsInterstitialReady())
                {
                    Debug.Log("Show " + network + " interstitial");
                    wrapper.Value.GetInterstitial().ShowInterstitial();
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
