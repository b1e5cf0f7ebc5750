using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    /// <summary>
    /// End of a race: the mode and the player's rank. Continue leads to the bonus level every
    /// bonusLevelEvery games, else to the main menu.
    /// </summary>
    public class FinishUi : UiPanelBase
    {
        public TextMeshProUGUI modeText;
        public TextMeshProUGUI rankText;
        public Button continueButton;
        [SerializeField] private int bonusLevelEvery = 3;

        private void Start()
        {
            continueButton.onClick.AddListener(() =>
            {
                if (Values.GameCount % bonusLevelEvery == 0)
                    GameManager.Instance.RestartBonusLevel();
                else
                    UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
            });
        }

        public void UpdateFinishUi(GameManager.GameMode gameMode, int rank)
        {
            modeText.text = MultiLanguageControl.Instance.GetText(gameMode == GameManager.GameMode.BattleRoyal ? "lastManStanding" : "classicMode");
            rankText.text = "#" + rank;
        }
    }
}
