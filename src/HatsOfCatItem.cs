/*
 * Serializable list of hat ids bought for one cat in one universe, which starts with 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class HatsOfCatItem
{
    public int IdUniverse;
    public int IdCat;
    public List<int> BoughtHats = new List<int>()
    {
        0
    };
}
