/// <summary>
/// A ladder the runner climbs (LadderControl). The exit direction is the impulse at the top.
/// </summary>
public class LadderPlatform : PlatformBase
{
    public float climbSpeed = 5f;
}
