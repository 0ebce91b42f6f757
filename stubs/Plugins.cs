// Stand-in for the native ads, leaderboard and in-app-purchase plugins (PluginManager) and the
// scene-transition plugin (SMSceneManager). No ad, store or leaderboard service is reached.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZendaRa
{
    public enum AdsPosition
    {
        GameMiddle
    }

    public class PluginManager
    {
        public static readonly PluginManager Instance = new PluginManager();

        /// <summary>
        /// The store answers unpaid unless a test's own call sets this.
        /// </summary>
        public bool paid;

        public void RequestInterstitial(AdsPosition position) => Debug.Log("[ads] interstitial " + position);

        /// <summary>
        /// The stand-in ad plays to its end at once.
        /// </summary>
        public void ShowRewardAds(Action onFinished)
        {
            Debug.Log("[ads] reward ad watched");
            onFinished();
        }

        public void SubmitScore(int score) => Debug.Log("[leaderboard] score " + score);

        public void Purchase(string productId, Action onPaid)
        {
            Debug.Log("[store] " + productId + (paid ? ": paid" : ": unpaid"));
            if (paid)
            {
                onPaid();
            }
        }
    }
}

public class SMSceneManager
{
    public void LoadScreen(string name) => SceneManager.LoadScene(name);
}
