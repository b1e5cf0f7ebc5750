/*
 * Times a world-record run: each GameStartedEvent stores the level and the start time. SetEndPanel
 * then shows the elapsed time, the map's record and the score to fixed decimals.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// End of a world-record run: its time, the map's record and the score WorldRecordData gives the time.
    /// </summary>
    public class WorldRecordUi : UiPanelBase
    {
        public WorldRecordData worldRecordData;
        public TextMeshProUGUI timeText;
        public TextMeshProUGUI recordText;
        public TextMeshProUGUI scoreText;
        public Button continueButton;

        private Level _level;
        private float _startTime;

        private void Start()
        {
            GameManager.GameStartedEvent += level =>
            {
                _level = level;
                _startTime = Time.time;
            };
            continueButton.onClick.AddListener(() => UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu));
        }

        public void SetEndPanel()
        {
            // Seconds since the last game start: a game started at 12.0 and ended at 47.256 shows
            // 35.26.
            var time = Time.time - _startTime;
            timeText.text = time.ToString("0.00");
            recordText.text = worldRecordData.GetWorldRecordDataOfMap(_level.mapID).ToString("0.00");
            scoreText.text = worldRecordData.GetPercentageOfPersonalRecord(_level.mapID, time).ToString("0.0");
        }
    }
}
