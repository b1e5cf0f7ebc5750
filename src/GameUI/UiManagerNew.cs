/*
 * Switches the game's screens in response to GameManager events. It subscribes in Start,
 * unsubscribes in OnDestroy, and each handler calls ShowPanel to show one panel and hide the rest.
 * Starting a search shows the search screen and gives SearchUi a callback that starts the game and
 * moves to gameplay. At the end of a game, the current mode decides between the bonus, world
 * record and normal finish screens. A singleton lets other code reach the panels.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace GameUI
{
    public class UiManagerNew : MonoBehaviour
    {
        /// <summary>
        /// Values match positions in _uiPanels, which ShowPanel relies on; Empty (5) matches no
        /// panel, so showing it hides all of them.
        /// </summary>
        [Serializable]
        public enum UiPanelType
        {
            MainMenu = 0,
            Finish = 1,
            Search = 2,
            GamePlay = 3,
            WorldRecord = 4,
            Empty = 5,
        }
        
        public Camera uiCamera;
        public MainMenuUi mainMenuUi;
        public FinishUi finishUi;
        public SearchUi searchUi;
        public GamePlayUi gamePlayUi;
        public BonusLoadingUi bonusLoadingUi;
        public BonusFinishUi bonusFinishUi;
        public WorldRecordUi worldRecordUi;

        public GameObject searchPlatform;
        public GameObject noAdsPopup;
        
        private List<UiPanelBase> _uiPanels;
        
        public static UiManagerNew Instance { get; private set; }
        
        void Awake()
        {
            if (Instance)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
            // The order must follow UiPanelType: main menu 0, finish 1, search 2, gameplay 3,
            // world record 4. The bonus panels are not in this list, so ShowPanel never toggles
            // them.
            _uiPanels = new List<UiPanelBase>
            {
                mainMenuUi,
                finishUi,
                searchUi,
                gamePlayUi,
                worldRecordUi
            };
        }

        void Start()
        {
            ShowPanel(UiPanelType.MainMenu);
            GameManager.GameStartedEvent += OnGameStarted;
            GameManager.GameFinishedEvent += OnGameFinished;
            GameManager.StartSearchingEvent += OnStartSearching;
        }
        
        private void OnDestroy()
        {
            GameManager.GameStartedEvent -= OnGameStarted;
            GameManager.StartSearchingEvent -= OnStartSearching;
            GameManager.GameFinishedEvent -= OnGameFinished;
        }
        
        private void OnGameStarted(Level level)
        {
            ShowPanel(UiPanelType.GamePlay);
        }

        private void OnGameFinished(GameManager.GameMode gameMode, int rank)
        {
            // Bonus and record runs return early, so Values.GameCount counts only normal races.
            if (GameManager.Instance.IsInBonusMode())
            {
                ShowPanel(UiPanelType.Empty);
                bonusFinishUi.SetupPanel(CoinManager.instance.collectedCoinCountInOneLevel);
                return;
                
            }
            if (GameManager.Instance.IsInRecordMode())
            {
                ShowPanel(UiPanelType.WorldRecord);
                worldRecordUi.SetEndPanel();
                return;
            }
            Values.GameCount ++;
            ShowPanel(UiPanelType.Finish);
            finishUi.UpdateFinishUi(gameMode, rank);
        }

        private void OnStartSearching()
        {
            ShowPanel(UiPanelType.Search);
            // SearchUi runs this callback after it has filled all its slots, so the game starts
            // only once the search screen completes.
            searchUi.StartForSearching(() =>
            {
                GameManager.Instance.StartGame();
                ShowPanel(UiPanelType.GamePlay);
            });
        }
        
        public void ShowPanel(UiPanelType panelType)
        {
            for (var i = 0; i < _uiPanels.Count; i++)
            {
                _uiPanels[i].Show(i == (int) panelType);
            }
            // The search platform object is shown only together with the search panel.
            var shouldShowSearchPlatform = panelType == UiPanelType.Search;
            searchPlatform.gameObject.SetActive(shouldShowSearchPlatform);
        }

        [UsedImplicitly]
        public void SetLapCount(int currentLap, int maxLap)
        {
            gamePlayUi.SetLapCount(currentLap, maxLap);
        }

        [UsedImplicitly]
        public void SetEliminatePlayer(int playerID, string playerName, Color color)
        {
            gamePlayUi.SetEliminateInfo(playerID, playerName, color);
        }

        public void NoAdsBuy()
        {
            mainMenuUi.noAdsButton.gameObject.SetActive(false);
        }

        public void ShowRateUsPanel()
        {
        }

        public void GoToStorePage()
        {
            // Opens the app's store listing on Android or iOS; other platforms do nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.runnergame");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("https://itunes.apple.com/app/id0000000000");
            }
        }
    }

}
