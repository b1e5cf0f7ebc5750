/*
 * A collectible whose first child is the spinning gold model; collecting it returns it to
 * CoinManager's pool.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public CoinType type;
    public Transform goldTransform;

    private void Awake()
    {
        goldTransform = transform.GetChild(0).transform;

    }
    public void PoolCoin()
    {
        CoinManager.instance.PoolCoin(this);
    }
}
