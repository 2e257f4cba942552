/*
 * Serializable wallet and inventory: the no-ads flag, capsules, placed cats, diamond and coin
 * balances, and CatUniqIdCounter, which starts at 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerResourcesData
{
    public bool NoAds;
    public List<CapsuleItem> Capsules = new List<CapsuleItem>();
    public List<CatItem> Cats = new List<CatItem>();
    /// <summary>
    /// Diamonds are whole and unsigned, while Money is a double and can hold fractional and very
    /// large amounts.
    /// </summary>
    public ulong Diamonds;
    public double Money;
    [Obsolete("It doesn't use anymore")]
    public List<HatsOfCatItem> BoughtHatsForEachCatInUniverse;
    [Obsolete("Use TimeController")]
    public TimeSpan DoubleCoinsTimeLeft = new TimeSpan();
    public int CatUniqIdCounter = 1;
}
