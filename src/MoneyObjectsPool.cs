/*
 * Pools coin and diamond objects the same way: Init registers the static instance and prebuilds
 * ten coins and three diamonds, inactive, under moneyParent. The static getters take the last
 * pooled object, creating one when the list is empty, activate it and track it as active. Each
 * object is handed back through its CoinShowedAction or DiamondShowedAction callback, which
 * deactivates it and returns it to its pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyObjectsPool : MonoBehaviour
{
    /// <summary>
    /// Assigned in Init; the static getters fail with NullReferenceException if Init has not run.
    /// </summary>
    static MoneyObjectsPool current;

    [SerializeField] Transform moneyParent;
    [SerializeField] GameObject coinPrefab;
    [SerializeField] GameObject diamondPrefab;

    readonly List<CoinObjectScript> poolCoinObjects = new List<CoinObjectScript>();
    readonly List<CoinObjectScript> activeCoinObjects = new List<CoinObjectScript>();

    readonly List<DiamondObjectScript> poolDiamondObjects = new List<DiamondObjectScript>();
    readonly List<DiamondObjectScript> activeDiamondObjects = new List<DiamondObjectScript>();

    public void Init()
    {
        current = this;

        for (int i = 0; i < 10; i++)
        {
            CreateCoin();
        }

        for (int i = 0; i < 3; i++)
        {
            CreateDiamond();
        }
    }

    public static CoinObjectScript GetCoinObject()
    {
        return current.GetCoin();
    }

    public static DiamondObjectScript GetDiamondObject()
    {
        return current.GetDiamond();
    }

    void CreateCoin()
    {
        var coin = Instantiate(coinPrefab, moneyParent).GetComponent<CoinObjectScript>();
        coin.Init();
        // Wiring the return callback here means every coin, including ones made on demand in
        // GetCoin, comes back to this pool.
        coin.CoinShowedAction = CoinShowedHandler;
        coin.gameObject.SetActive(false);
        poolCoinObjects.Add(coin);
    }

    CoinObjectScript GetCoin()
    {
        if (poolCoinObjects.Count == 0)
        {
            CreateCoin();
        }
        // Last element taken so removal needs no shifting; the pool is never empty here because of
        // the check above.
        var coin = poolCoinObjects[poolCoinObjects.Count - 1];
        poolCoinObjects.RemoveAt(poolCoinObjects.Count - 1);
        coin.gameObject.SetActive(true);
        activeCoinObjects.Add(coin);
        return coin;
    }

    void CoinShowedHandler(CoinObjectScript coin)
    {
        coin.gameObject.SetActive(false);
        activeCoinObjects.Remove(coin);
        poolCoinObjects.Add(coin);
    }

    void CreateDiamond()
    {
        var diamond = Instantiate(diamondPrefab, moneyParent).GetComponent<DiamondObjectScript>();
        diamond.Init();
        diamond.DiamondShowedAction = DiamondShowedHandler;
        diamond.gameObject.SetActive(false);
        poolDiamondObjects.Add(diamond);
    }

    DiamondObjectScript GetDiamond()
    {
        if (poolDiamondObjects.Count == 0)
        {
            CreateDiamond();
        }
        var diamond = poolDiamondObjects[poolDiamondObjects.Count - 1];
        poolDiamondObjects.RemoveAt(poolDiamondObjects.Count - 1);
        diamond.gameObject.SetActive(true);
        activeDiamondObjects.Add(diamond);
        return diamond;
    }

    void DiamondShowedHandler(DiamondObjectScript diamond)
    {
        diamond.gameObject.SetActive(false);
        activeDiamondObjects.Remove(diamond);
        poolDiamondObjects.Add(diamond);
    }
}
