using System.Collections.Generic;
using AdsScripts;
using GameUI;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
    // The game's managers, the screens of UiManagerNew (a CanvasGroup each), the bonus screens and the
    // search platform. Button names are what `click NAME` takes.
    static void BuildUi()
    {
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        Host.SetField(game, "player", Player);
        Host.SetField(game, "aiPlayers", Ais);
        Host.SetField(game, "mainLevel", MainLevel);
        Host.SetField(game, "bonusLevel", BonusLevel);
        Host.SetField(game, "cameraFollower", CameraFollower);
        BonusLevel.lapCount = 1;
        new GameObject("BasicCoroutineHandler").AddComponent<BasicCoroutineHandler>();
        new GameObject("SeasonManager").AddComponent<SeasonManager>();
        new GameObject("MultiLanguageControl").AddComponent<MultiLanguageControl>();
        new GameObject("SDKManager", typeof(SDKManager), typeof(AdManager));

        var skins = new GameObject("AiSkinManager").AddComponent<AiSkinManager>();
        Host.SetField(skins, "aiMaterials", AiMaterials);
        Host.SetField(skins, "skins", new List<Texture> { new Texture("SkinNinja"), new Texture("SkinRobot"), new Texture("SkinPirate"), new Texture("SkinAstronaut") });
        var colors = new List<Texture>(ShirtTextures) { new Texture("ColorRed"), new Texture("ColorBlue"), new Texture("ColorGreen") };
        Host.SetField(skins, "colors", colors);

        var coins = new GameObject("CoinManager").AddComponent<CoinManager>();
        Host.SetField(coins, "coinPrefabs", new List<Coin> { CoinPrefab });
        var particles = new List<ParticleSystem>();
        for (var i = 0; i < 3; i++)
        {
            particles.Add(new GameObject("CoinCollectedFx" + i).AddComponent<ParticleSystem>());
        }
        Host.SetField(coins, "coinCollectedParticles", particles);
        coins.vibrationsManager = coins.gameObject.AddComponent<NiceVibrationsDemoManager>();

        var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        var ui = new GameObject("UiManager").AddComponent<UiManagerNew>();
        ui.uiCamera = new GameObject("UiCamera").AddComponent<Camera>();
        ui.uiCamera.orthographicSize = 5f;
        ui.searchPlatform = new GameObject("SearchPlatform");

        var menu = ui.mainMenuUi = UiPanel<MainMenuUi>("MainMenu", canvas);
        menu.userNameInput = UiPart<TMP_InputField>("UserName", menu.transform);
        menu.playClassicButton = UiPart<Button>("PlayClassic", menu.transform);
        menu.playLastManButton = UiPart<Button>("PlayLastMan", menu.transform);
        menu.worldRecordButton = UiPart<Button>("WorldRecord", menu.transform);
        menu.storeButton = UiPart<Button>("Store", menu.transform);
        menu.storeBackButton = StoreBack;
        menu.rateButton = UiPart<Button>("Rate", menu.transform);
        menu.noAdsButton = UiPart<Button>("NoAds", menu.transform);
        ui.noAdsPopup = UiPart<Image>("NoAdsPopup", canvas).gameObject;
        UiText("NoAdsInfo", ui.noAdsPopup.transform, "No purchases are sold in this version.");
        UiButton("NoAdsClose", ui.noAdsPopup.transform, () => ui.noAdsPopup.SetActive(false));
        ui.noAdsPopup.SetActive(false);

        var finish = ui.finishUi = UiPanel<FinishUi>("Finish", canvas);
        finish.modeText = UiText("FinishMode", finish.transform, "");
        finish.rankText = UiText("FinishRank", finish.transform, "");
        finish.continueButton = UiPart<Button>("Continue", finish.transform);

        var search = ui.searchUi = UiPanel<SearchUi>("Search", canvas);
        search.titleImage = UiPart<Image>("TitleImage", search.transform);
        search.titleText = UiText("Title", search.transform, "");
        search.titleTextUnderlay = UiText("TitleUnderlay", search.transform, "");
        search.battleRoyaleTitle = new Sprite("LastManStandingTitle");
        search.classicModeTitle = new Sprite("ClassicModeTitle");
        search.tipText = UiText("Tip", search.transform, "");
        search.loadingBar = UiPart<Image>("SearchBar", search.transform);
        search.loadingBar.rectTransform.sizeDelta = new Vector2(600, 40);
        var slotColors = new[] { Color.yellow, Color.red, Color.green, Color.blue };
        for (var i = 0; i < slotColors.Length; i++)
        {
            var slot = UiPart<SearchingPlayer>("Slot" + i, search.transform);
            slot.nameText = UiText("SlotName" + i, slot.transform, "");
            slot.nameText.color = slotColors[i];
            slot.figure = UiPart<Image>("SlotFigure" + i, slot.transform).gameObject;
            search.players.Add(slot);
        }

        var play = ui.gamePlayUi = UiPanel<GamePlayUi>("GamePlay", canvas);
        play.lapText = UiText("Lap", play.transform, "");
        play.eliminateInfo = UiPart<Image>("Eliminated", play.transform).gameObject;
        play.eliminatedNameText = UiText("EliminatedName", play.eliminateInfo.transform, "");
        play.eliminateInfo.SetActive(false);

        var record = ui.worldRecordUi = UiPanel<WorldRecordUi>("WorldRecordEnd", canvas);
        record.worldRecordData = ScriptableObject.CreateInstance<WorldRecordData>();
        record.worldRecordData.worldRecordData = new List<MapWorldRecordData> { new MapWorldRecordData { mapID = 1, worldRecord = 90f } };
        record.timeText = UiText("RecordTime", record.transform, "");
        record.recordText = UiText("RecordBest", record.transform, "");
        record.scoreText = UiText("RecordScore", record.transform, "");
        record.continueButton = UiPart<Button>("RecordContinue", record.transform);

        var loading = ui.bonusLoadingUi = UiPart<BonusLoadingUi>("BonusLoading", canvas);
        loading.loadingBar = UiPart<Image>("BonusBar", loading.transform).rectTransform;
        loading.loadingBar.sizeDelta = new Vector2(600, 40);
        loading.bonusLetters = new List<Transform>();
        foreach (var letter in "BONUS")
        {
            loading.bonusLetters.Add(UiPart<Image>("Letter" + letter, loading.transform).transform);
        }
        loading.bonusAnimCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        loading.levelText = UiText("LoadingLevel", loading.transform, "LEVEL").rectTransform;
        loading.bonusTextForeign = UiText("LoadingBonusCn", loading.transform, "奖励").rectTransform;
        loading.levelTextForeign = UiText("LoadingLevelCn", loading.transform, "关卡").rectTransform;
        loading.gameObject.SetActive(false);

        var bonusEnd = ui.bonusFinishUi = UiPart<BonusFinishUi>("BonusFinish", canvas);
        bonusEnd.goldCount = UiText("BonusGold", bonusEnd.transform, "");
        bonusEnd.raceAgainButton = UiButton("RaceAgain", bonusEnd.transform, bonusEnd.RaceAgainButtonClicked);
        UiButton("Exit", bonusEnd.transform, bonusEnd.ExitButtonClicked);
        bonusEnd.bonusLetters = new List<Image>();
        foreach (var letter in "BONUS")
        {
            bonusEnd.bonusLetters.Add(UiPart<Image>("EndLetter" + letter, bonusEnd.transform));
        }
        bonusEnd.levelImage = UiPart<Image>("EndLevelImage", bonusEnd.transform);
        bonusEnd.bonusTextForeign = UiText("EndBonusCn", bonusEnd.transform, "奖励");
        bonusEnd.levelTextForeign = UiText("EndLevelCn", bonusEnd.transform, "关卡");
        bonusEnd.gameObject.SetActive(false);
    }

    static T UiPart<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static T UiPanel<T>(string name, Transform parent) where T : UiPanelBase
    {
        var panel = UiPart<T>(name, parent);
        panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    static TextMeshProUGUI UiText(string name, Transform parent, string text)
    {
        var label = UiPart<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    static GameObject UiButton(string name, Transform parent, UnityAction action)
    {
        var button = UiPart<Button>(name, parent);
        button.onClick.AddListener(action);
        return button.gameObject;
    }
}
