using UnityEngine;

/// <summary>
/// Trigger near a ladder's top that lets the climbing runner off (LadderControl.ExitLadder).
/// </summary>
public class LadderExit : MonoBehaviour
{
}
