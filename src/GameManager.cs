using System;
using System.Collections.Generic;
using GameUI;
using UnityEngine;

/// <summary>
/// Runs the game: builds a level for a race, starts it, counts the laps and ranks of every runner, and
/// ends the player's game. Classic races end after the level's laps; in last man standing the last runner
/// over the line each lap is eliminated.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameMode
    {
        BattleRoyal,
        FixedLap
    }

    public static event Action<Level> LevelCreatedEvent;
    public static event Action StartSearchingEvent;
    public static event Action<Level> GameStartedEvent;
    public static event Action<GameMode, int> GameFinishedEvent;
    public static event Action<int> GoldCountChanged;

    public static GameManager Instance { get; private set; }

    public GameMode gameMode = GameMode.FixedLap;

    [SerializeField] private Controller player;
    [SerializeField] private List<Controller> aiPlayers = new List<Controller>();
    [SerializeField] private Level mainLevel, bonusLevel;
    [SerializeField] private CameraFollower cameraFollower;
    [SerializeField] private bool developmentMode;
    // The bonus race starts this long after its loading bar is full, once the title animations are done.
    [SerializeField] private float bonusIntroTime = 2.5f;

    private Level _level;
    private List<Controller> _runners = new List<Controller>();
    private readonly Dictionary<Controller, int> _laps = new Dictionary<Controller, int>();
    // How many runners have crossed the line at the end of each lap.
    private readonly List<int> _crossings = new List<int>();
    private int _aliveCount;
    private bool _bonusMode, _recordMode;

    public int GoldCount
    {
        get => PlayerPrefs.GetInt("GoldCount", 0);
        set
        {
            PlayerPrefs.SetInt("GoldCount", value);
            GoldCountChanged?.Invoke(value);
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StoreManager.Instance.InitializeStore();
        StoreManager.Instance.gameObject.SetActive(false);
    }

    public bool DEVELOPMENT_MODE() => developmentMode;
    public bool IsInBonusMode() => _bonusMode;
    public bool IsInRecordMode() => _recordMode;
    public int GetActivePlayerCount() => _runners.Count;

    /// <summary>
    /// Main menu: a race of the mode against the AI runners after the search screen, or a world-record run
    /// alone that starts at once.
    /// </summary>
    public void Play(GameMode mode, bool worldRecord)
    {
        gameMode = mode;
        _recordMode = worldRecord;
        _bonusMode = false;
        CreateLevel(mainLevel, !worldRecord);
        if (worldRecord)
            StartGame();
        else
            StartSearchingEvent?.Invoke();
    }

    public void StartGame()
    {
        foreach (var runner in _runners)
        {
            runner.StartRace();
        }
        cameraFollower.AnimateCamera();
        GameStartedEvent?.Invoke(_level);
    }

    /// <summary>
    /// Enters the bonus level (again): the loading screen, then a race alone of the bonus level's laps.
    /// </summary>
    public void RestartBonusLevel()
    {
        _bonusMode = true;
        _recordMode = false;
        var ui = UiManagerNew.Instance;
        ui.bonusFinishUi.gameObject.SetActive(false);
        ui.ShowPanel(UiManagerNew.UiPanelType.Empty);
        CreateLevel(bonusLevel, false);
        ui.bonusLoadingUi.StartLoading(() => BasicCoroutineHandler.Instance.WaitForSeconds(bonusIntroTime, () =>
        {
            ui.bonusLoadingUi.gameObject.SetActive(false);
            StartGame();
        }));
    }

    public void ExitOnBonus()
    {
        _bonusMode = false;
        UiManagerNew.Instance.bonusFinishUi.gameObject.SetActive(false);
        UiManagerNew.Instance.ShowPanel(UiManagerNew.UiPanelType.MainMenu);
    }

    private void CreateLevel(Level level, bool withAi)
    {
        _level = level;
        mainLevel.gameObject.SetActive(level == mainLevel);
        bonusLevel.gameObject.SetActive(level == bonusLevel);
        _runners = new List<Controller> { player };
        foreach (var ai in aiPlayers)
        {
            ai.gameObject.SetActive(withAi);
            if (withAi) _runners.Add(ai);
        }
        _laps.Clear();
        _crossings.Clear();
        _aliveCount = _runners.Count;
        for (var i = 0; i < _runners.Count; i++)
        {
            _laps[_runners[i]] = 0;
            _runners[i].ResetRunner(level.startPoints[i].position);
        }
        CoinManager.instance.CreateLevelCoins();
        cameraFollower.SetCamera();
        UiManagerNew.Instance.SetLapCount(1, level.lapCount);
        LevelCreatedEvent?.Invoke(level);
    }

    /// <summary>
    /// A runner crossed the line. Its rank is its place among the runners over the line of this lap; the
    /// last of the runners still in a last man standing race is eliminated.
    /// </summary>
    public void LapFinished(Controller runner)
    {
        var lap = ++_laps[runner];
        if (_crossings.Count < lap) _crossings.Add(0);
        var rank = ++_crossings[lap - 1];
        if (gameMode == GameMode.BattleRoyal && rank == _aliveCount && _aliveCount > 1)
        {
            _aliveCount--;
            runner.Eliminate();
            var id = _runners.IndexOf(runner);
            var slotName = UiManagerNew.Instance.searchUi.players[id].nameText;
            UiManagerNew.Instance.SetEliminatePlayer(id, slotName.text, slotName.color);
        }
        else if (lap < _level.lapCount)
        {
            if (runner == player) UiManagerNew.Instance.SetLapCount(lap + 1, _level.lapCount);
            return;
        }
        else
        {
            runner.FinishRace(rank);
        }
        if (runner != player) return;
        cameraFollower.WinCam(player);
        GameFinishedEvent?.Invoke(gameMode, rank);
    }
}
