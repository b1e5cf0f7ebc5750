using AdsScripts;
using GameUI;
using UnityEngine;

/// <summary>
/// Asks the ad service for ads. A watched rewarded ad gives what the flags set by its button ask for.
/// </summary>
public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ShowAd(ShowAdType adType, int adId, string placement)
    {
        GetComponent<AdManager>().ShowRewardedAd(placement, OnRewardWatched);
    }

    private void OnRewardWatched()
    {
        if (StoreManager.IsGet100Coin)
        {
            StoreManager.IsGet100Coin = false;
            StoreManager.Instance.Get100Coins();
        }
        if (BonusFinishUi.IsPlayAgain)
        {
            BonusFinishUi.IsPlayAgain = false;
            UiManagerNew.Instance.bonusFinishUi.PlayAgain();
        }
    }
}
