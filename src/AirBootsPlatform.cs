/*
 * Holds the inspector-tuned lift values (starting force, growth per second, cap) that
 * AirBootsControl.StartAirBoots reads once when a ride begins.
 */
using UnityEngine;

public class AirBootsPlatform : PlatformBase {
    [SerializeField]
    float airForce = 10;
    [SerializeField]
    float forceAcceleration = 10;
    [SerializeField]
    float maxAirForce = 20;

    public float GetAirForce() {
        return airForce;
    }

    public float GetForceAcceleration() {
        return forceAcceleration;
    }

    public float GetMaxAirForce() {
        return maxAirForce;
    }
}
