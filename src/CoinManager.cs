/*
 * Pools coins by type and lays them out along every CoinPath spline in the scene. CreateLevelCoins
 * resets the level count, returns all active coins to the pool, then walks each spline placing
 * coins. It reuses pooled coins of the matching type before instantiating a prefab. Collecting a
 * coin through PoolCoin counts it, plays one of a rotating set of particle systems and moves the
 * coin back to the pool, while Update spins all active coins together.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class CoinManager : MonoBehaviour
{
    [SerializeField] private List<Coin> coinPrefabs = new List<Coin>();
    [SerializeField] private List<Coin> coinPool = new List<Coin>();
    [SerializeField] private List<Coin> activeCoins = new List<Coin>();
    [SerializeField] private List<ParticleSystem> coinCollectedParticles = new List<ParticleSystem>();
    private int coinColelctedParticleIndex;
    public int collectedCoinCountInOneLevel;
    public MoreMountains.NiceVibrations.NiceVibrationsDemoManager vibrationsManager;
    public static CoinManager instance;

    public Coin GetCoin(CoinType type)
    {
        // Takes the first pooled coin of the type; if there is none, a new one is built from the
        // first prefab of that type.
        Coin coin = coinPool.Find(c => c.type == type);

        if (coin != null)
        {
            coin.gameObject.SetActive(true);
            coinPool.Remove(coin);
            activeCoins.Add(coin);
            return coin;
        }
        else
        {
            GameObject go = Instantiate(coinPrefabs.Find(c => c.type == type).gameObject);
            Coin newCoin = go.GetComponent<Coin>();
            activeCoins.Add(newCoin);
            go.hideFlags = HideFlags.HideInHierarchy; //******** Hierarchy gizlenir
            return newCoin;
        }

    }
    public void PoolCoin(Coin coin)
    {        
        PlayCoinCollectedParticle(coin.goldTransform.position);

        coin.gameObject.SetActive(false);
        activeCoins.Remove(coin);
        coinPool.Add(coin);
    }
    public void PoolAllCoins()
    {
        // Unlike PoolCoin, this plays no particle and adds no gold.
        foreach (Coin coin in activeCoins)
        {
            coin.gameObject.SetActive(false);
            coinPool.Add(coin);
        }
        activeCoins.Clear();
    }

    void Awake()
    {
        instance = this;
    }
    private float rotateValue;
    private void Update()
    {
        // One shared angle, advancing 120 degrees per second, keeps every active coin's spin in
        // step.
        rotateValue += 120f * Time.deltaTime;
        foreach (Coin coin in activeCoins)
        {
            coin.goldTransform.localEulerAngles = new Vector3(0f, rotateValue, 0f);
        }
    }

    public void CreateLevelCoins()
    {
        collectedCoinCountInOneLevel = 0;
        PoolAllCoins();
        CoinPath[] paths = FindObjectsOfType<CoinPath>();
        foreach (CoinPath path in paths)
        {
            CreatePath(path);
        }
    }
    private void CreatePath(CoinPath path)
    {
        double pathProgress = 0;
        float coinDistance = path.GetCoinDistance();

        // A coin is placed before each advance. With a coin distance of 5 on a spline whose
        // progress reaches 1 after 20 units, coins land at 0, 5, 10 and 15.
        while (pathProgress < 1)
        {
            Vector3 point = path.GetComputer().Evaluate(pathProgress).position;
            Coin coin = GetCoin(path.GetPathType());
            coin.transform.position = point;
            pathProgress = path.GetComputer().Travel(pathProgress, coinDistance, Spline.Direction.Forward);
        }

    }
    private ParticleSystem _particleSystem;
    private void PlayCoinCollectedParticle(Vector3 pos)
    {
        collectedCoinCountInOneLevel++;
        GameManager.Instance.GoldCount++;
        // The index cycles through the particle list, so with three systems the fourth collection
        // reuses the first.
        _particleSystem = coinCollectedParticles[coinColelctedParticleIndex % coinCollectedParticles.Count];
        _particleSystem.gameObject.SetActive(true);
        _particleSystem.transform.position = pos;
        _particleSystem.Play();
        coinColelctedParticleIndex++;
    }
}
