using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A race track: where the runners start, how many laps a race has, and the map id of its world record.
/// </summary>
public class Level : MonoBehaviour
{
    public List<Transform> startPoints;
    public int lapCount = 3;
    public int mapID;
}
