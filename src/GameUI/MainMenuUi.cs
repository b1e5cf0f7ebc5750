/*
 * Wires the start screen's buttons in Start. The classic and last-man buttons start a race against
 * the AI runners through GameManager.Play, and the world-record button starts a fixed-lap run
 * alone. The store buttons show or hide the store object and switch the UI panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// Start screen: the player's name, a play button per mode, the world-record run, the store and the
    /// store page.
    /// </summary>
    public class MainMenuUi : UiPanelBase
    {
        public TMP_InputField userNameInput;
        public Button noAdsButton;
        public Button playClassicButton;
        public Button playLastManButton;
        public Button worldRecordButton;
        public Button storeButton;
        public Button storeBackButton;
        public Button rateButton;
        [SerializeField] private string defaultUserName = "You";

        private void Start()
        {
            playClassicButton.onClick.AddListener(() => GameManager.Instance.Play(GameManager.GameMode.FixedLap, false));
            playLastManButton.onClick.AddListener(() => GameManager.Instance.Play(GameManager.GameMode.BattleRoyal, false));
            // A world record uses the fixed-lap mode; the true flag makes Play start at once,
            // without the search screen or AI runners.
            worldRecordButton.onClick.AddListener(() => GameManager.Instance.Play(GameManager.GameMode.FixedLap, true));
            storeButton.onClick.AddListener(() =>
            {
                // The store is activated before SelectTab(0) opens the first tab, and the UI panel
                // is switched to Empty while the store shows.
                StoreManager.Instance.gameObject.SetActive(true);
                StoreManager.Instance.SelectTab(0);
                UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.Empty);
            });
            storeBackButton.onClick.AddListener(() =>
            {
                StoreManager.Instance.gameObject.SetActive(false);
                UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
            });
            rateButton.onClick.AddListener(UiManagerNew.Instance.GoToStorePage);
            // No purchase is sold here: the button only tells so.
            noAdsButton.onClick.AddListener(() => UiManagerNew.Instance.noAdsPopup.SetActive(true));
        }

        /// <summary>
        /// An empty or null field gives defaultUserName, which is "You" unless set otherwise.
        /// </summary>
        public string GetUserName() => string.IsNullOrEmpty(userNameInput.text) ? defaultUserName : userNameInput.text;
    }
}
