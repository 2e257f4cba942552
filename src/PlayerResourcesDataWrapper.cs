using System;
using System.Collections.Generic;

/// <summary>
/// Access layer over the stored money, creatures and capsules; hands out the stored items.
/// </summary>
public class PlayerResourcesDataWrapper
{
    /// <summary>
    /// A spend: the amount really removed and its currency.
    /// </summary>
    public event Action<double, TypeMoney> RemoveMoneyEvent;

    private readonly PlayerResourcesData data;

    public PlayerResourcesDataWrapper(PlayerResourcesData data)
    {
        this.data = data;
    }

    public double Coins { get { return data.Money; } }

    public ulong Diamonds { get { return data.Diamonds; } }

    public bool NoAds
    {
        get { return data.NoAds; }
        set { data.NoAds = value; }
    }

    /// <summary>
    /// Session value, recomputed from the creatures by GameController.
    /// </summary>
    public float CoinsPerSecond { get; set; }

    public void AddMoney(double count, TypeMoney typeMoney, bool isFree = false)
    {
        switch (typeMoney)
        {
            case TypeMoney.Coin:
                data.Money += count;
                break;
            case TypeMoney.Diamond:
                data.Diamonds += (ulong)count;
                break;
        }
    }

    /// <summary>
    /// Removes at most what is there. RemoveMoneyEvent reports it as a spend only when both
    /// flags allow; a take-back (either flag off) is no spend.
    /// </summary>
    public void RemoveMoney(double count, TypeMoney typeMoney, bool raiseEvents = true, bool addInAnalytics = true)
    {
        double removed = 0;
        switch (typeMoney)
        {
            case TypeMoney.Coin:
                removed = Math.Min(count, data.Money);
                data.Money -= removed;
                break;
            case TypeMoney.Diamond:
                removed = Math.Min(count, data.Diamonds);
                data.Diamonds -= (ulong)removed;
                break;
        }

        if (raiseEvents && addInAnalytics && RemoveMoneyEvent != null)
            RemoveMoneyEvent(removed, typeMoney);
    }

    public bool IsEnoughtMoneyForRemove(double count, TypeMoney typeMoney)
    {
        switch (typeMoney)
        {
            case TypeMoney.Coin:
                return data.Money >= count;
            case TypeMoney.Diamond:
                return data.Diamonds >= count;
            default:
                return true;
        }
    }

    public int GetCountCapsules { get { return data.Capsules.Count; } }

    public void AddNewCapsule(CapsuleItem capsule)
    {
        data.Capsules.Add(capsule);
    }

    public CapsuleItem[] GetCapsulesArray()
    {
        return data.Capsules.ToArray();
    }

    /// <summary>
    /// The capsule with that index, or default(CapsuleItem) when there is none.
    /// </summary>
    public CapsuleItem GetCapsule(int index, bool remove)
    {
        int position = data.Capsules.FindIndex(x => x.Index == index);
        if (position == -1) return default(CapsuleItem);

        CapsuleItem capsule = data.Capsules[position];
        if (remove)
            data.Capsules.RemoveAt(position);
        return capsule;
    }

    /// <summary>
    /// A random stored capsule, or one with Index -1 when there is none.
    /// </summary>
    public CapsuleItem GetRandomCapsuleItem()
    {
        if (data.Capsules.Count == 0) return new CapsuleItem { Index = -1 };

        return data.Capsules[UnityEngine.Random.Range(0, data.Capsules.Count)];
    }

    public void AddNewCat(CatItem cat)
    {
        data.Cats.Add(cat);
    }

    public void RemoveCat(CatItem cat)
    {
        data.Cats.Remove(cat);
    }

    public int GetCountCatsByRegion(int region)
    {
        return data.Cats.FindAll(x => x.IdRegion == region).Count;
    }

    public int GetCountCatsById(int idCat)
    {
        return data.Cats.FindAll(x => x.Id == idCat).Count;
    }

    public IEnumerable<CatItem> GetCatsInRegion(int region)
    {
        return data.Cats.FindAll(x => x.IdRegion == region);
    }

    public int GetNewUniqueIdOfCat { get { return data.CatUniqIdCounter++; } }

    public void RemoveAllCatsAndCapsules()
    {
        data.Cats.Clear();
        data.Capsules.Clear();
    }
}
