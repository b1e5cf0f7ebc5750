/*
 * Shows the bonus-level loading screen. A bar widens from zero to full over two seconds and then
 * invokes the caller's callback. Meanwhile AnimationScript components added at runtime scale in
 * the bonus title and slide the level caption up from below. English uses per-letter images and
 * one caption; other languages use single foreign text objects with different speeds and delays.
 * Each StartLoading call adds two more AnimationScript components to this object.
 */
using System.Collections;
using System.Collections.Generic;
using GameUI;
using ToolScripts;
using UnityEngine;

public class BonusLoadingUi : MonoBehaviour {
    public RectTransform loadingBar;
    private float fullWidth;
    private float height;
    private readonly float loadingTime = 2f;

    public List<Transform> bonusLetters;
    public AnimationCurve bonusAnimCurve;
    public float animationSpeed = 2f;
    
    public RectTransform levelText;
    public RectTransform bonusTextForeign;
    public RectTransform levelTextForeign;

    private bool _isCurrentLanguageEnglish;

    private void Awake() {
        // The bar's authored size is kept as the full width before StartLoading shrinks it to
        // zero.
        fullWidth = loadingBar.sizeDelta.x;
        height = loadingBar.sizeDelta.y;
    }

    public void StartLoading(System.Action callback) {
        gameObject.SetActive(true);
        loadingBar.sizeDelta = new Vector2(0, height);
        StartCoroutine(LoadingBarFilling(callback));
        _isCurrentLanguageEnglish = MultiLanguageControl.Instance.CurrentLanguage == Languages.EN;
        bonusTextForeign.gameObject.SetActive(!_isCurrentLanguageEnglish);
        levelTextForeign.gameObject.SetActive(!_isCurrentLanguageEnglish);
        levelText.gameObject.SetActive(_isCurrentLanguageEnglish);
        CreateAnimationForBonusText();
        CreateAnimationForLevelText();
    }

    private IEnumerator LoadingBarFilling(System.Action callback) {
        // Counts down from loadingTime; e.g. after 0.5 s the fill fraction is (2 - 1.5) / 2 =
        // 0.25.
        float time = loadingTime;
        while (true) {
            time -= Time.deltaTime;
            // The bar fills over loadingTime; Lerp clamps t to 1 at the end.
            loadingBar.sizeDelta = new Vector2(Mathf.Lerp(0, fullWidth, (loadingTime - time) / loadingTime), height);
            if (time <= 0) {
                break;
            }
            yield return null;
        }
        // Runs once, after the frame in which the bar reaches full width.
        callback?.Invoke();
    }

    private void CreateAnimationForBonusText() {
        AnimationScript bonusLetterAnimScrp = gameObject.AddComponent<AnimationScript>();
        bonusLetterAnimScrp.animationCurve = bonusAnimCurve;
        bonusLetterAnimScrp.loopType = LoopType.Once;
        // The single foreign title animates at half the speed of the English letters.
        bonusLetterAnimScrp.speedFactor = _isCurrentLanguageEnglish ? animationSpeed : animationSpeed / 2f;
        bonusLetterAnimScrp.animatePhysics = false;
        List<AnimationData> animDatas = new List<AnimationData>();
        if (_isCurrentLanguageEnglish) {
            for (int i = 0; i < bonusLetters.Count; i++) {
                // Letters start one after another, with delays of 0.2, 0.7, 1.2 and so on.
                AnimationData letterAnimData = new AnimationData {
                    transform = bonusLetters[i],
                    animationType = AnimationType.Scale,
                    startValue = Vector3.zero,
                    destValue = Vector3.one,
                    localSpace = true,
                    delayOnStart = i * .5f + .2f
                };
                animDatas.Add(letterAnimData);
            }
        } else {
            // Preset to zero scale so the foreign title stays hidden during its start delay.
            bonusTextForeign.localScale = Vector3.zero;
            AnimationData bonusTextForeignAnimData = new AnimationData {
                transform = bonusTextForeign,
                animationType = AnimationType.Scale,
                startValue = Vector3.zero,
                destValue = Vector3.one,
                localSpace = true,
                delayOnStart = .2f
            };
            animDatas.Add(bonusTextForeignAnimData);
        }

        bonusLetterAnimScrp.animations = animDatas;
    }

    private void CreateAnimationForLevelText() {
        // The final position must be read before the texts are moved below.
        Vector3 levelTextLocation = (_isCurrentLanguageEnglish ? levelText : levelTextForeign).position;
        // The start point is 1.1 orthographic sizes below this panel's position. Orthographic size
        // is half the camera's view height, so with the panel at the view centre this lies just
        // past the bottom edge.
        levelText.position = transform.position - UiManagerNew.Instance.uiCamera.orthographicSize * 1.1f * Vector3.up;
        // Both captions share the start point, which is the value startValue reads.
        levelTextForeign.position = levelText.position;
        AnimationScript levelTextAnimScrp = gameObject.AddComponent<AnimationScript>();
        levelTextAnimScrp.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        levelTextAnimScrp.loopType = LoopType.Once;
        levelTextAnimScrp.speedFactor = (_isCurrentLanguageEnglish ? 1.5f : 1f) * animationSpeed;
        levelTextAnimScrp.animatePhysics = false;
        // Only the caption for the current language moves. English waits longer and runs 1.5 times
        // faster than the foreign caption.
        levelTextAnimScrp.animations = new List<AnimationData> {
            new AnimationData {
                transform = _isCurrentLanguageEnglish ? levelText : levelTextForeign,
                animationType = AnimationType.Move,
                localSpace = false,
                startValue = levelText.position,
                destValue = levelTextLocation,
                delayOnStart = _isCurrentLanguageEnglish ? 4f : 1.5f
            }
        };
    }
}
