/*
 * Returns breakDirection scaled by breakPower; e.g. (1,0,0) with power 5 gives (5,0,0).
 */
using UnityEngine;

public class BreakForce : MonoBehaviour {
    [Range(0, 20)]
    public float breakPower;
    public Vector3 breakDirection;

    public Vector3 GetBreakDirection() {
        return breakDirection * breakPower;
    }
}
