/*
 * Exposes a spline, a coin type and a spacing that CoinManager reads to lay out coins.
 */
using UnityEngine;
using Dreamteck.Splines;

public class CoinPath : MonoBehaviour
{
    [SerializeField] private CoinType coinType;
    private SplineComputer computer;
    [SerializeField] private float coinDisance;

    private void Awake()
    {
        // The spline must sit on the same GameObject.
        computer = GetComponent<SplineComputer>();
    }

    public SplineComputer GetComputer()
    {
        return computer;
    }
    public float GetCoinDistance()
    {
        return coinDisance;
    }
    public CoinType GetPathType()
    {
        return coinType;
    }

}
