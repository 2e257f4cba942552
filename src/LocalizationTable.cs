using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts the game shows, one English text per key.
/// </summary>
[CreateAssetMenu(menuName = "GameConfigs/Base/LocalizationTable")]
public class LocalizationTable : ScriptableObject
{
    public List<Item> Items;

    [Serializable]
    public class Item
    {
        public string Key;
        public string English;
    }
}
