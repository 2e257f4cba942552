/*
 * Spawns pooled coin and diamond pickups for one cat inside a box given by its corners. A coin's
 * value is the cat's income per second times the player's bonus factor and a random multiplier.
 * For the last cat of the current universe, the box is cut to a third of its width.
 */
using UnityEngine;

public class CatMoneyGeneratorLogic : System.IDisposable
{
    private CatDBItem actualCatInfo;

    public bool IsX2Effect;

    public CatMoneyGeneratorLogic(CatDBItem actualCatInfo) => this.actualCatInfo = actualCatInfo;

    public void GenerateCoin(Vector3 minimum, Vector3 maximum)
    {
        CoinObjectScript coin = MoneyObjectsPool.GetCoinObject();
        // About one time in five, the multiplier is drawn again from 1.5 up to 3; otherwise it
        // stays 1.
        float multiplier = Random.value > 0.2f ? 1f : Random.value * 1.5f + 1.5f;
        // Example: 10 per second with bonus factor 2 and multiplier 1 gives 20; the cast to ulong
        // below drops any fraction.
        float priceCoin = actualCatInfo.CoinPerSecond * PlayerData.GetBonusCoinFactor * multiplier;
        coin.Show(GetSpawnPoint(minimum, maximum),(ulong)priceCoin, $"+{GameHelper.FormatPrice(priceCoin, true)}", TimeController.Instance.GetTimer(TypeTimer.DoubleCoinsTimer) != null);
    }

    public void GenerateDiamond(Vector3 minimum, Vector3 maximum, bool addToMoney = true)
    {
        DiamondObjectScript diamond = MoneyObjectsPool.GetDiamondObject();
        diamond.Show(GetRandomSpawnPoin(minimum, maximum), 1, addToMoney);
    }

    private Vector3 GetSpawnPoint(Vector3 minimum, Vector3 maximum)
    {
        Bounds spawnField = new Bounds();
        spawnField.SetMinMax(minimum, maximum);
        
        if(CatsAndUniversesDB.IsLastCatInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, actualCatInfo))
        {
            Vector3 size = spawnField.size;
            // Setting size keeps the center, so an x span of 0 to 6 shrinks to 2 to 4.
            size.x/=3;
            spawnField.size = size;
        }
        Vector3 center = spawnField.center;
        // The coin starts 0.1 above the top of the box, at its center in x and z.
        return new Vector3(center.x, spawnField.max.y + 0.1f, spawnField.center.z);
    }

    private Vector3 GetRandomSpawnPoin(Vector3 minimum, Vector3 maximum)
    {
        Bounds spawnField = new Bounds();
        spawnField.SetMinMax(minimum, maximum);

        if (CatsAndUniversesDB.IsLastCatInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, actualCatInfo))
        {
            Vector3 size = spawnField.size;
            size.x /= 3;
            spawnField.size = size;
        }

        return new Vector3(Random.Range(spawnField.min.x, spawnField.max.x), Random.Range(spawnField.min.y, spawnField.max.y), Random.Range(spawnField.min.z, spawnField.max.z));
    }

    public void Dispose()
    {
        actualCatInfo = null;
    }
}
