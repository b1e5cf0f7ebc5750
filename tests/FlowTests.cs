/*
 * Drives whole game flows by clicking named buttons and stepping time: the mode search into a
 * race, lap counting and last-man elimination, the bonus level, world record runs, AI skins,
 * coins, the store page and rewarded ads. Build gives each test a fresh scene and returns the UI
 * manager, Race then starts a mode and runs it until the player is racing, and Cross adds one lap
 * for each runner it is given. Values and PlayerPrefs are read by both the game and these checks.
 */
using System.Collections.Generic;
using System.Linq;
using GameUI;
using UnityEngine;
using Xunit;

public class FlowTests
{
    static UiManagerNew Build(SystemLanguage language = SystemLanguage.English)
    {
        Host.Reset();
        // The language is set before the scene is built and its first frame runs, so the Chinese
        // test sees translated text from the start.
        Application.systemLanguage = language;
        Scene.Build();
        Host.Frame();
        return UiManagerNew.Instance;
    }

    static UiManagerNew Race(string mode)
    {
        var ui = Build();
        Host.Click(mode);
        // Three seconds covers the search filling its slots and the race starting, which the
        // search test places between 1.8 and 2.8 seconds.
        Host.Run(3f);
        Assert.True(Scene.Player.isGamePlaying);
        return ui;
    }

    // The runner passes the lap line along its direction, then is put far past it.
    static void Cross(params Controller[] runners)
    {
        foreach (var runner in runners)
        {
            // Runners are crossed in the order given, and that order decides who is last over the
            // line in a lap.
            var line = Object.FindObjectOfType<LevelFinish>().transform.position;
            runner.transform.position = new Vector3(line.x, 1f);
            Host.Frame();
            runner.transform.position = new Vector3(line.x + 20f, 1f);
            Host.Frame();
        }
    }

    static bool Shown(UiPanelBase panel) => panel.GetComponent<CanvasGroup>().alpha == 1f;
    static string Text(string key) => MultiLanguageControl.Instance.GetText(key);
    /// <summary>
    /// An active Skull under the character marks an eliminated runner.
    /// </summary>
    static bool Skull(Controller runner) => runner.GetComponentInChildren<CharacterBase>().transform.Find("Skull").gameObject.activeSelf;
    static Controller Ai(int i) => Scene.Ais[i];

    [Fact]
    public void PlayShowsTheModeSearchFillingSlotsThenTheRace()
    {
        var ui = Build();
        var search = ui.searchUi;
        Assert.True(Host.Click("PlayLastMan"));
        Assert.True(Shown(search) && search.titleImage.gameObject.activeSelf && !search.titleText.gameObject.activeSelf);
        Assert.Same(search.battleRoyaleTitle, search.titleImage.sprite);
        // The tip is drawn from the mode's own tip and two generic ones.
        Assert.Contains(search.tipText.text, new[] { Text("lastManTip1"), Text("genericTip1"), Text("genericTip2") });
        Assert.Equal("You", search.players[0].nameText.text);
        // Slot 0 holds the player at once and the bar starts at 150; by 0.6 s one more slot is
        // filled, and by 1.8 s all four slots hold distinct names and the bar is at 600 while the
        // race has not begun.
        Assert.Equal(150f, search.loadingBar.rectTransform.sizeDelta.x);
        Host.Run(0.6f);
        Assert.NotEqual("", search.players[1].nameText.text);
        Assert.Equal("", search.players[3].nameText.text);
        Assert.InRange(search.loadingBar.rectTransform.sizeDelta.x, 300f, 599f);
        Host.Run(1.2f);
        Assert.Equal(4, search.players.Select(p => p.nameText.text).Distinct().Count(n => n != ""));
        Assert.Equal(600f, search.loadingBar.rectTransform.sizeDelta.x);
        Assert.False(Scene.Player.isGamePlaying);
        Host.Run(1f);
        Assert.True(Shown(ui.gamePlayUi) && !Shown(search));
        Assert.True(Scene.Player.isGamePlaying && Scene.Ais.All(a => a.isGamePlaying));
        // Host.Errors gathers logged errors, so the whole flow must run without any.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChineseShowsTranslatedTitlesAndBringsTheLevelLabelBackOnEveryBonusLoad()
    {
        var ui = Build(SystemLanguage.ChineseSimplified);
        var search = ui.searchUi;
        // This finish raises the count from 2 to 3, which makes Continue open the bonus loading,
        // as in the bonus level test.
        Values.GameCount = 2;
        Host.Click("PlayClassic");
        Assert.Equal("经典模式", search.titleText.text);
        Assert.True(search.titleText.gameObject.activeSelf && !search.titleImage.gameObject.activeSelf);
        Assert.Contains(search.tipText.text, new[] { "率先跑完3圈即可获胜！", Text("genericTip1"), Text("genericTip2") });
        Host.Run(3f);
        Cross(Scene.Player, Scene.Player, Scene.Player);
        Host.Click("Continue");
        var loading = ui.bonusLoadingUi;
        // The second pass runs after RaceAgain, so on every load the translated labels must come
        // back to full scale and their place while the animated letters and the level image stay
        // hidden.
        for (var load = 0; load < 2; load++)
        {
            Host.Run(4.6f);
            Assert.True(loading.bonusTextForeign.localScale == Vector3.one && Mathf.Abs(loading.levelTextForeign.position.y) < 0.01f);
            Assert.False(loading.bonusLetters[0].gameObject.activeInHierarchy || loading.levelText.gameObject.activeSelf);
            Host.Run(12f);
            Assert.True(ui.bonusFinishUi.bonusTextForeign.gameObject.activeSelf && !ui.bonusFinishUi.levelImage.gameObject.activeSelf);
            Host.Click("RaceAgain");
            Host.Run(1.1f);
        }
    }

    [Fact]
    public void AiSkinsAvoidThePlayersShirtAndRepeatsAndComeFromSeasonThree()
    {
        var ui = Build();
        // With shirt 2 in use, the AI textures are checked over 30 race starts for game counts 9
        // and 10.
        PlayerPrefs.SetInt(PlayerPrefKeys.StoreItemInUse(StoreItemType.Tshirt), 2);
        foreach (var games in new[] { 9, 10 })
        {
            Values.GameCount = games;
            var skins = 0;
            for (var i = 0; i < 30; i++)
            {
                // The menu is shown first, since a hidden PlayClassic button would refuse the
                // click.
                ui.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
                Host.Click("PlayClassic");
                var textures = Scene.AiMaterials.Select(m => m.mainTexture).ToList();
                Assert.Equal(3, textures.Distinct().Count());
                Assert.DoesNotContain(Scene.ShirtTextures[2], textures);
                skins += textures.Count(t => t.name.StartsWith("Skin"));
            }
            var ids = Enumerable.Range(0, 100).Select(i => AiSkinManager.instance.GetCharacterId()).ToList();
            // Textures named Skin and nonzero character ids appear only from the tenth game on,
            // and every id stays within 0 to 3.
            Assert.Equal(games >= 10, skins > 0);
            Assert.Equal(games >= 10, ids.Any(id => id > 0));
            Assert.All(ids, id => Assert.InRange(id, 0, 3));
        }
    }

    [Fact]
    public void CoinsLineThePathsSpinAreCountedAndComeBackFromThePool()
    {
        var ui = Build();
        Host.Click("WorldRecord");
        var coins = Object.FindObjectsOfType<Coin>().OrderBy(c => c.transform.position.x).ToList();
        // Nine coins are laid two units apart, at x = 12, 14, ..., 28.
        Assert.Equal(Enumerable.Range(0, 9).Select(i => 12.0 + 2 * i), coins.Select(c => System.Math.Round(c.transform.position.x, 3)));
        Host.Frame();
        var angle = coins[8].goldTransform.localEulerAngles.y;
        Host.Run(2f);
        // One frame is taken first to fix a starting angle; 2 s later every coin still showing has
        // turned 240 degrees more, 120 degrees a second.
        Assert.All(coins.Where(c => c.gameObject.activeSelf), c => Assert.Equal(angle + 240f, c.goldTransform.localEulerAngles.y, 0.1f));
        var collected = coins.Count(c => !c.gameObject.activeSelf);
        // Collected coins are hidden, and the same count shows in GameManager, the GoldCount
        // PlayerPref and the per-level count.
        Assert.InRange(collected, 1, 8);
        Assert.Equal(collected, GameManager.Instance.GoldCount);
        Assert.Equal(collected, PlayerPrefs.GetInt("GoldCount"));
        Assert.Equal(collected, CoinManager.instance.collectedCoinCountInOneLevel);
        ui.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
        Host.Click("WorldRecord");
        // Starting again reuses the very same coin objects and zeroes the per-level count.
        Assert.Equal(coins.ToHashSet(), Object.FindObjectsOfType<Coin>().ToHashSet());
        Assert.Equal(0, CoinManager.instance.collectedCoinCountInOneLevel);
    }

    [Fact]
    public void ClassicRaceCountsLapsAndEndsWithTheFinishingRank()
    {
        var ui = Race("PlayClassic");
        // One crossing each ends lap 1; Ai(2) is last, but classic mode eliminates no one.
        Cross(Ai(0), Scene.Player, Ai(1), Ai(2));
        Assert.Equal("2/3", ui.gamePlayUi.lapText.text);
        Assert.True(Ai(2).isGamePlaying && !Skull(Ai(2)) && !ui.gamePlayUi.eliminateInfo.activeSelf);
        // Ai(0) completes its third lap first and stops, so the player's third crossing ranks
        // second.
        Cross(Ai(0), Scene.Player, Ai(0));
        Assert.Equal("3/3", ui.gamePlayUi.lapText.text);
        Assert.False(Ai(0).isGamePlaying);
        Cross(Scene.Player);
        Assert.True(Shown(ui.finishUi));
        Assert.Equal("#2", ui.finishUi.rankText.text);
        Assert.Equal(Text("classicMode"), ui.finishUi.modeText.text);
        Assert.False(Scene.Player.isGamePlaying);
        Assert.Equal(1, Values.GameCount);
    }

    [Fact]
    public void ADestroyedUiManagerNoLongerTakesTheFinish()
    {
        var ui = Race("PlayClassic");
        // With the UI manager destroyed, the finish is not taken and the game count stays 0.
        Object.Destroy(ui.gameObject);
        Cross(Scene.Player, Scene.Player, Scene.Player);
        Assert.Equal(0, Values.GameCount);
    }

    [Fact]
    public void LastManStandingEliminatesTheLastOverTheLineEachLap()
    {
        var ui = Race("PlayLastMan");
        var slot = ui.searchUi.players[3].nameText;
        // Ai(2) is last over the line in lap 1 and is eliminated; the banner copies its name and
        // colour from search slot 3.
        Cross(Scene.Player, Ai(0), Ai(1), Ai(2));
        Assert.True(Skull(Ai(2)) && !Ai(2).isGamePlaying);
        Assert.True(ui.gamePlayUi.eliminateInfo.activeSelf);
        Assert.Equal(slot.text, ui.gamePlayUi.eliminatedNameText.text);
        Assert.Equal(slot.color, ui.gamePlayUi.eliminatedNameText.color);
        // In lap 2 Ai(1) is last of three and goes out; in lap 3 Ai(0) crosses before the player,
        // so the player is eliminated and ranked second.
        Cross(Scene.Player, Ai(0), Ai(1), Ai(0), Scene.Player);
        Assert.True(Skull(Ai(1)) && Skull(Scene.Player) && !Skull(Ai(0)));
        Assert.Equal("#2", ui.finishUi.rankText.text);
        Assert.Equal(Text("lastManStanding"), ui.finishUi.modeText.text);
    }

    [Fact]
    public void EliminationWaitsForTheLastRunnerOfThatLap()
    {
        Race("PlayLastMan");
        // No one is eliminated yet, because Ai(2) has not finished lap 1 even though others are a
        // lap ahead.
        Cross(Scene.Player, Ai(0), Ai(1), Scene.Player, Ai(0));
        Assert.True(Scene.Ais.All(a => a.isGamePlaying));
        Cross(Ai(2));
        Assert.True(Skull(Ai(2)) && Scene.Player.isGamePlaying);
        // Ai(1) closes lap 2 behind the player and Ai(0), so it is the one eliminated.
        Cross(Ai(1));
        Assert.True(Skull(Ai(1)) && Scene.Player.isGamePlaying && Ai(0).isGamePlaying);
    }

    [Fact]
    public void BonusLevelLoadsRacesShowsItsCoinsAndReplaysAfterTheAd()
    {
        var ui = Race("PlayClassic");
        Values.GameCount = 2;
        Cross(Scene.Player, Scene.Player, Scene.Player);
        Assert.Equal(3, Values.GameCount);
        Host.Click("Continue");
        var loading = ui.bonusLoadingUi;
        var letters = loading.bonusLetters;
        Assert.True(loading.gameObject.activeSelf && !Shown(ui.finishUi));
        // By 0.5 s the bar is partly filled; by 2.1 s it is full, only the first letter has
        // appeared and the level text is still far below; by 4.6 s every letter and the level text
        // are in place and the bonus race runs.
        Host.Run(0.5f);
        Assert.InRange(loading.loadingBar.sizeDelta.x, 1f, 599f);
        Host.Run(1.6f);
        Assert.Equal(600f, loading.loadingBar.sizeDelta.x);
        Assert.True(letters[0].localScale == Vector3.one && letters[4].localScale == Vector3.zero);
        Assert.True(loading.levelText.position.y < -5f && !Scene.Player.isGamePlaying);
        Host.Run(2.5f);
        Assert.True(letters.All(l => l.localScale == Vector3.one) && Mathf.Abs(loading.levelText.position.y) < 0.01f);
        Assert.True(Scene.Player.isGamePlaying && !loading.gameObject.activeSelf && Shown(ui.gamePlayUi));
        // The bonus level lies far along negative x, and the AIs are hidden.
        Assert.True(Scene.Player.transform.position.x < -900f && !Ai(0).gameObject.activeSelf);
        // After 12 s the bonus finish shows 35 coins, and the bonus run does not add to the game
        // count.
        Host.Run(12f);
        Assert.True(ui.bonusFinishUi.gameObject.activeSelf);
        Assert.Equal("35", ui.bonusFinishUi.goldCount.text);
        Assert.Equal(3, Values.GameCount);
        Host.Click("RaceAgain");
        Host.Run(1.1f);
        // RaceAgain reloads the bonus level and leaves the play-again flag cleared.
        Assert.True(loading.gameObject.activeSelf && !ui.bonusFinishUi.gameObject.activeSelf && !BonusFinishUi.IsPlayAgain);
        Host.Run(17f);
        Host.Click("Exit");
        Assert.True(Shown(ui.mainMenuUi) && !ui.bonusFinishUi.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WorldRecordRunShowsItsTimeTheRecordAndTheScore()
    {
        var ui = Build();
        var start = Time.time;
        Host.Click("WorldRecord");
        Assert.True(Scene.Player.isGamePlaying && !Ai(0).gameObject.activeSelf);
        Host.Run(10f);
        Cross(Scene.Player, Scene.Player, Scene.Player);
        var record = ui.worldRecordUi;
        Assert.True(Shown(record));
        var time = float.Parse(record.timeText.text);
        // The shown time matches the elapsed time less one 0.02 s frame, within 2 s.
        Assert.Equal(Time.time - 0.02f - start, time, 2f);
        Assert.Equal("90.00", record.recordText.text);
        Assert.Equal(record.worldRecordData.GetPercentageOfPersonalRecord(0, time), float.Parse(record.scoreText.text), 1f);
        Assert.Equal(0, Values.GameCount);
    }

    [Fact]
    public void StorePageOpensOnPhonesOnlyAndNoAdsSellsNothing()
    {
        var ui = Build();
        // This first click runs on the default platform and opens nothing; only the Android and
        // iPhone clicks open a store page.
        Host.Click("Rate");
        Application.platform = RuntimePlatform.Android;
        Host.Click("Rate");
        Application.platform = RuntimePlatform.IPhonePlayer;
        Host.Click("Rate");
        Assert.Equal(2, Host.OpenedUrls.Count);
        Assert.Contains("play.google.com", Host.OpenedUrls[0]);
        Assert.Contains("itunes", Host.OpenedUrls[1]);
        // NoAds opens a popup without setting the flag, and after NoAdsBuy the button is gone.
        Assert.True(Host.Click("NoAds") && ui.noAdsPopup.activeSelf && !Values.NoAds);
        ui.NoAdsBuy();
        Assert.Null(Host.Find("NoAds"));
    }

    [Fact]
    public void WatchedAdGivesItsRewardOnlyOnce()
    {
        Build();
        Host.Click("Store");
        Host.Click("FreeCoins");
        Assert.Equal(0, GameManager.Instance.GoldCount);
        // The free coins reward of 500 arrives about 1 s after the click; a second reward ad with
        // other arguments adds nothing.
        Host.Run(1.1f);
        Assert.Equal(500, GameManager.Instance.GoldCount);
        SDKManager.Instance.ShowAd(ShowAdType.Reward, 1, "other");
        Host.Run(1.1f);
        Assert.Equal(500, GameManager.Instance.GoldCount);
    }
}
