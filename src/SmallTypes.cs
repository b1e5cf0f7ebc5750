using System;
using System.Text;
using UnityEngine;

public enum PlayerState
{
    OnGround,
    OnAir,
    ClimbingUp,
    ClimbingDown,
    OnZipline,
    OnAirBoots,
    OnPole,
    OnRope,
    OnLadder,
    OnSwing,
    OnRamp
}

/// <summary>
/// A ride on the runner that Controller stops when the runner's game ends or the runner is reset.
/// </summary>
public interface IStopControl
{
    void StopControl();
}

public enum CoinType
{
    Gold
}

public enum StoreItemType
{
    Tshirt,
    Animation,
    Character
}

public enum Languages
{
    EN,
    CN
}

public enum ShowAdType
{
    Reward
}

[Serializable]
public class MaterialColorPair
{
    public Material material;
    public Color color;
}

[Serializable]
public class MapWorldRecordData
{
    public int mapID;
    public float worldRecord;
}

/// <summary>
/// Keeps stored flags from being read or edited as plain text: a reversible encoding, not a secret.
/// </summary>
public static class EncryptManager
{
    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    public static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }
}
