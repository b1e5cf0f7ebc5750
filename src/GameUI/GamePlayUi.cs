/*
 * Shows the lap as "current/max". On each elimination it shows the eliminated runner's name in its
 * colour, then hides it again after eliminateInfoTime seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace GameUI
{
    /// <summary>
    /// Race screen: the lap count, and for a while the name of the last runner eliminated.
    /// </summary>
    public class GamePlayUi : UiPanelBase
    {
        public TextMeshProUGUI lapText;
        public GameObject eliminateInfo;
        public TextMeshProUGUI eliminatedNameText;
        [SerializeField] private float eliminateInfoTime = 2f;

        private Coroutine _hideInfo;

        public void SetLapCount(int currentLap, int maxLap)
        {
            lapText.text = currentLap + "/" + maxLap;
        }

        public void SetEliminateInfo(int playerID, string playerName, Color color)
        {
            eliminatedNameText.text = playerName;
            eliminatedNameText.color = color;
            eliminateInfo.SetActive(true);
            // A newer elimination stops the pending hide, so each name stays the full time. With 2
            // s shown, two eliminations 1.5 s apart hide at 3.5 s, not at 2 s.
            if (_hideInfo != null) StopCoroutine(_hideInfo);
            _hideInfo = StartCoroutine(HideEliminateInfo());
        }

        private IEnumerator HideEliminateInfo()
        {
            yield return new WaitForSeconds(eliminateInfoTime);
            eliminateInfo.SetActive(false);
        }
    }
}
