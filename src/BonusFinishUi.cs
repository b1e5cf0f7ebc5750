/*
 * Shows the end screen of a bonus level with the gold earned. It uses letter images for English
 * and separate text objects for other languages, and passes button presses on to the ad SDK and
 * GameManager.
 */
using System.Collections.Generic;
using GameUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BonusFinishUi : MonoBehaviour {
    public TextMeshProUGUI goldCount;
    public GameObject raceAgainButton;
    public List<Image> bonusLetters;
    public Image levelImage;
    public TextMeshProUGUI bonusTextForeign;
    public TextMeshProUGUI levelTextForeign;

    private int lastPlayedBonusLevelID = -1;
    /// <summary>
    /// Static and public, so it outlives this panel and other code can read it.
    /// </summary>
    public static bool IsPlayAgain;

    public void SetupPanel(int goldCount) {
        this.goldCount.text = goldCount.ToString();
        gameObject.SetActive(true);
        raceAgainButton.SetActive(true);
        // English shows the bonus letter images and the level image; other languages show the
        // foreign text objects instead.
        bool isCurrentLanguageEnglish = MultiLanguageControl.Instance.CurrentLanguage == Languages.EN;
        foreach (Image img in bonusLetters) {
            img.gameObject.SetActive(isCurrentLanguageEnglish);
        }
        levelImage.gameObject.SetActive(isCurrentLanguageEnglish);
        bonusTextForeign.gameObject.SetActive(!isCurrentLanguageEnglish);
        levelTextForeign.gameObject.SetActive(!isCurrentLanguageEnglish);
    }

    public void RaceAgainButtonClicked() {
        SDKManager.Instance.ShowAd(ShowAdType.Reward, 1, "再玩一次");
        IsPlayAgain = true;
    }


    public void PlayAgain() {
        GameManager.Instance.RestartBonusLevel();
    }
    
    public void ExitButtonClicked() {
        GameManager.Instance.ExitOnBonus();
    }
}
