using UnityEngine;

/// <summary>
/// Seasons follow the finished games: every gamesPerSeason games the next season starts (season 1 first).
/// </summary>
public class SeasonManager : MonoBehaviour
{
    [SerializeField] private int gamesPerSeason = 5;

    public static SeasonManager Instance { get; private set; }

    public static int CurrentSeason => Values.GameCount / Instance.gamesPerSeason + 1;

    private void Awake()
    {
        Instance = this;
    }
}
