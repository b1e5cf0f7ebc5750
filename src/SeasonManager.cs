using System;
using UnityEngine;

/// <summary>
/// Seasons follow the finished games: every gamesPerSeason games the next season starts (season 1 first).
/// </summary>
public class SeasonManager : MonoBehaviour
{
    [SerializeField] private int gamesPerSeason = 5;

    public static SeasonManager Instance { get; private set; }

    public static int CurrentSeason => Values.GameCount / Instance.gamesPerSeason + 1;

#pragma warning disable CS0067 // declared for UiManagerNew, which only unsubscribes
    public event Action<GameManager.GameMode, int> OnGameFinishProcessed;
#pragma warning restore CS0067

    private void Awake()
    {
        Instance = this;
    }
}
