// Stands in for the NiceVibrations package, the ad service (AdsScripts) and Firebase's remote camera-tween flag.
using System;
using System.Collections;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public class NiceVibrationsDemoManager : MonoBehaviour { }
}

namespace AdsScripts
{
    /// <summary>
    /// Shows a rewarded ad for adLength seconds, then tells the one who asked that it was watched.
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        [SerializeField] private float adLength = 1f;

        public void ShowRewardedAd(string placement, Action onWatched)
        {
            Debug.Log("Ad: " + placement);
            StartCoroutine(Show(onWatched));
        }

        private IEnumerator Show(Action onWatched)
        {
            yield return new WaitForSeconds(adLength);
            onWatched();
        }
    }
}

public static class FirebaseController
{
    public static bool CameraTween;
}
