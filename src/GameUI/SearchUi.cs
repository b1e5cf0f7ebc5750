/*
 * Runs the matchmaking screen. Show picks a title and a random tip for the current game mode.
 * StartForSearching lays out one slot per active player and names the first slot after the local
 * user. It then fills the other slots with random names one at a time, while the loading bar grows
 * by one share per player. After the last slot and a short pause, the stored callback fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GameUI
{
    public class SearchUi : UiPanelBase
    {
        public TextMeshProUGUI tipText;

        public Image loadingBar;

        /// <summary>
        /// Width of the loading bar as laid out in the scene, read before Awake collapses the bar
        /// to zero; every later bar width is a fraction of this value.
        /// </summary>
        private float _loadingBarFullLength;
        
        public Image titleImage;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI titleTextUnderlay;
        public Sprite battleRoyaleTitle;
        public Sprite classicModeTitle;

        private List<string> _tipsForBattleRoyalMode;
        private List<string> _tipsForFixedLapMode;
        
        public float spaceBetweenCharacters = 2.5f;

        public List<SearchingPlayer> players = new List<SearchingPlayer>();

        [NonSerialized] 
        public List<Sprite> characterTypeSprites;

        private Action _searchFinished;

        /// <summary>
        /// Indexes into names already given out in the current search; cleared at the start of each
        /// SetOtherPlayers run, so names repeat only across searches.
        /// </summary>
        private List<int> nameIndexes = new List<int>();
        private string[] names = {"GG", "Mj", "榜一", "Kill", "高手", "007", "JK", "MM", "新人"};

        private void Awake()
        {
            var rect = loadingBar.rectTransform;
            var originalSize = rect.sizeDelta;
            _loadingBarFullLength = originalSize.x;
            rect.sizeDelta = new Vector2(0, originalSize.y);
        }

        private void Start()
        {
            // Tip lists are built here, not in Awake, and Show indexes into them, so Show(true)
            // before Start would find them unset. In the classic-mode tip, the * placeholder is
            // replaced with 3.
            _tipsForBattleRoyalMode = new List<string>
            {
                MultiLanguageControl.Instance.GetText("lastManTip1")
                , MultiLanguageControl.Instance.GetText("genericTip1")
                , MultiLanguageControl.Instance.GetText("genericTip2")
            };
            _tipsForFixedLapMode = new List<string>
            {
                MultiLanguageControl.Instance.GetText("classicModeTip1").Replace("*", "3"),
                MultiLanguageControl.Instance.GetText("genericTip1"),
                MultiLanguageControl.Instance.GetText("genericTip2")
            };
            loadingBar.rectTransform.sizeDelta = new Vector2(0, loadingBar.rectTransform.sizeDelta.y);
        }

        public override void Show(bool value)
        {
            base.Show(value);
            if(value)
            {
                if (GameManager.Instance.gameMode == GameManager.GameMode.BattleRoyal)
                {
                    titleText.text = MultiLanguageControl.Instance.GetText("lastManStanding");
                    titleTextUnderlay.text = MultiLanguageControl.Instance.GetText("lastManStanding");
                    titleImage.sprite = battleRoyaleTitle;
                    // Random.Range with int arguments excludes the upper bound, so with three tips
                    // the index is 0, 1 or 2.
                    tipText.text = _tipsForBattleRoyalMode[Random.Range(0, _tipsForBattleRoyalMode.Count)];
                }
                else
                {
                    titleText.text = MultiLanguageControl.Instance.GetText("classicMode");
                    titleTextUnderlay.text = MultiLanguageControl.Instance.GetText("classicMode");
                    titleImage.sprite = classicModeTitle;
                    tipText.text = _tipsForFixedLapMode[Random.Range(0, _tipsForFixedLapMode.Count)];
                }

                // English shows the sprite title; every other language hides the sprite and shows
                // the localized text with its underlay.
                var isEnglish = MultiLanguageControl.Instance.CurrentLanguage == Languages.EN;
                titleTextUnderlay.gameObject.SetActive(!isEnglish);
                titleText.gameObject.SetActive(!isEnglish);
                titleImage.gameObject.SetActive(isEnglish);
            }
        }

        /// <summary>
        /// Order matters: slots are activated before positioning because positioning only looks at
        /// active slots, and the callback is stored before the coroutine that invokes it.
        /// </summary>
        public void StartForSearching([NotNull] Action callback)
        {
            SetSearchingPlayerCount();
            SetActivePlayerPositions();
            foreach (var player in players)
            {
                player.ResetPlayer();
            }
            _searchFinished = callback;
            SetLocalPlayer();
            StartCoroutine(SetOtherPlayers());
        }

        // Set active to gameobjects in players
        private void SetSearchingPlayerCount()
        {
            // The active player count must not exceed players.Count. With 3 active of 6 slots,
            // slots 0 to 2 are shown and slots 3 to 5 are hidden.
            var count = GameManager.Instance.GetActivePlayerCount();
            for (var i = 0; i < count; i++)
            {
                players[i].gameObject.SetActive(true);
            }

            for (var i = count; i < players.Count; i++)
            {
                players[i].gameObject.SetActive(false);
            }
        }

        // Array only contains activated player gameobject, set their position to make them centred
        private void SetActivePlayerPositions()
        {
            var activePlyers = players.FindAll(p => p.gameObject.activeInHierarchy);

            for (var i = 0; i < activePlyers.Count; i++)
            {
                var position = new Vector3(activePlyers[i].transform.localPosition.x,
                                           activePlyers[i].transform.localPosition.y,
                                           i * spaceBetweenCharacters);
                activePlyers[i].transform.localPosition = position;
            }
            
            // Shifts every slot back by half the first-to-last span, which centres the row around
            // z 0. For example, four slots at z 0, 2.5, 5 and 7.5 move to -3.75, -1.25, 1.25 and
            // 3.75. This needs at least one active slot.
            var offset = activePlyers[activePlyers.Count - 1].gameObject.transform.localPosition - activePlyers[0].gameObject.transform.localPosition;
            offset *= 0.5f;
            foreach (var activePlayer in activePlyers)
            {
                activePlayer.transform.localPosition -= offset;
            }
        }

        private IEnumerator FakeSearching()
        {
            yield return new WaitForSeconds(2);

            _searchFinished?.Invoke();
        }

        private void SetLocalPlayer()
        {

            var name = UiManagerNew.Instance.mainMenuUi.GetUserName();
            players[0].SetPlayer(name);
            
            // The local player's share of the bar: with 4 active players and a full width of 400,
            // the bar becomes 100 wide.
            loadingBar.rectTransform.sizeDelta = new Vector2(1f / GameManager.Instance.GetActivePlayerCount() * _loadingBarFullLength, loadingBar.rectTransform.sizeDelta.y);
        }

        private IEnumerator SetOtherPlayers()
        {
            yield return new WaitForEndOfFrame();
            nameIndexes.Clear();
            for (int activeAiCount = GameManager.Instance.GetActivePlayerCount(), i = 1; i < activeAiCount; i++)
            {
                var randomWait = Random.Range(0.3f, 0.5f);

                if (GameManager.Instance.DEVELOPMENT_MODE())
                    randomWait = 0f;

                var currentSize = loadingBar.rectTransform.sizeDelta;
                // Each AI step animates the bar from its current width to (i + 1) / count of the
                // full width. With 4 players the targets are 200, 300 and 400, so the final step
                // fills the bar.
                var destSize = (i + 1f) / GameManager.Instance.GetActivePlayerCount() * _loadingBarFullLength;
                BasicCoroutineHandler.Instance.UpdateForSeconds(randomWait, f =>
                {
                    var lerpLength = Mathf.Lerp(currentSize.x, destSize, f / randomWait);
                    loadingBar.rectTransform.sizeDelta = new Vector2(lerpLength, currentSize.y);
                });

                yield return new WaitForSeconds(randomWait);
                
                var name = GetRandomName();
                players[i].SetPlayer(name);
            }
            // The pause lets the full bar and roster show before the callback changes screens;
            // development mode skips it.
            if (GameManager.Instance.DEVELOPMENT_MODE())
                yield return new WaitForSeconds(0);
            else
                yield return new WaitForSeconds(1);
            
            _searchFinished?.Invoke();
        }

        /// <summary>
        /// Makes up to ten random draws for an index not yet used in this search and records the
        /// one it finds. If all ten draws hit used indexes, the last draw is returned anyway, so
        /// duplicates can occur once most of the nine names are taken.
        /// </summary>
        private string GetRandomName()
        {
            var randomIndex = 0;
            var triesCount = 10;
            do
            {
                randomIndex = Random.Range(0, names.Length);
                if (!nameIndexes.Contains(randomIndex))
                {
                    nameIndexes.Add(randomIndex);
                    break;
                }
                triesCount--;
            } while (triesCount > 0);
            return names[randomIndex];
        }
    }
}
