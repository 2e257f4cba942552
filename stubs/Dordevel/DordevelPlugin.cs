// Stand-in for the Dordevel ad/analytics plugin (namespace Dordevel): ads are always loaded, and every event,
// banner, interstitial and rewarded video is printed here, and the ads recorded, instead of reaching a network.
using System;
using UnityEngine;

namespace Dordevel
{
    public static class DordevelLocator
    {
        private static readonly DordevelPlugin plugin = new DordevelPlugin();

        public static DordevelPlugin getPlugin()
        {
            return plugin;
        }
    }

    public class DordevelPlugin
    {
        public bool BannerShown;
        public int InterstitialsShown;
        public int RewardedVideosShown;
        private GameObject gameObject;

        public bool IsRewardedVideoLoaded { get { return true; } }

        public bool IsInterstitialLoaded { get { return true; } }

        public void Init()
        {
            GetGameObject();
        }

        public GameObject GetGameObject()
        {
            if (gameObject == null)
            {
                gameObject = new GameObject("DordevelPlugin");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
            return gameObject;
        }

        public void SendEvent(string name, string data)
        {
            Console.WriteLine("Event: " + name + " " + data);
        }

        // The video counts as watched to the end: the reward first, then the close.
        public void ShowRewardedVideoAd(Action onRewarded, Action onFinished = null)
        {
            RewardedVideosShown++;
            Console.WriteLine("Rewarded video shown");
            if (onRewarded != null)
            {
                onRewarded();
            }
            if (onFinished != null)
            {
                onFinished();
            }
        }

        public void ShowInterstitial()
        {
            InterstitialsShown++;
            Console.WriteLine("Interstitial shown");
        }

        public void ShowBanner()
        {
            BannerShown = true;
            Console.WriteLine("Banner shown");
        }

        public void HideBanner()
        {
            BannerShown = false;
            Console.WriteLine("Banner hidden");
        }
    }
}
