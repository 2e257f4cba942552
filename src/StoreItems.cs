/*
 * ScriptableObject listing store products, each with a key, icon, product type, goods count and
 * currency. The static lookups load the first StoreItems asset found in Resources on first use and
 * cache it. Items can be found by index, by key or by count and currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Security.Cryptography;

[CreateAssetMenu(menuName = "GameConfigs/Base/StoreItemsAsset")]
public class StoreItems : ScriptableObject
{
   
	[Serializable]
	public class StoreItem
	{
		public string Key;
		public Sprite Ico;
		public TypeProduct Product;

		public int CountGoods;
		public TypeMoney TypeMoney;
	}

	private static StoreItems current;
   
    public List<StoreItem> All;

	private static StoreItems Current { get { return current ?? Init(); } }

    private static StoreItems Init()
    {
        // An empty path searches all of Resources; indexing [0] throws when no such asset exists.
        current = Resources.LoadAll<StoreItems>(string.Empty)[0];
        return current;
    }

	public static int GetCountItems { get { return Current.All.Count; } }
	public static StoreItem Get(int id)
	{
		return Current.All[id];
	}
	public static StoreItem Get(string key)
	{
		Debug.LogFormat ("key = {0}", key);
		Current.All.ForEach (x => Debug.LogFormat ("x.Key = {0}", x.Key));
		// Returns null when no item has this key; the first match wins if keys repeat.
		return Current.All.Find(x => x.Key == key);
	}
	public static int GetId(string key)
	{
        // Returns -1 when the key is absent.
        return Current.All.FindIndex(x => x.Key == key);
    }
	public static List<string> AllKeys
	{
		get
		{
			return Current.All.Select(x => x.Key).ToList();
		}
	}

	public static string GetNamesIds()
	{
		var s = string.Empty;
		for (int i = 0; i < Current.All.Count; i++) 
		{
            // Reading the field directly works because the loop condition has already gone through
            // Current and filled it.
            s += current.All[i].Key + "\n";
        }
        return s;
	}

	public static Sprite FindGoodsSprite(int countGoods, TypeMoney typeMoneyGoods)
	{
		// FirstOrDefault yields null when nothing matches, and reading Ico from it then throws.
		return Current.All.FirstOrDefault(x => x.CountGoods == countGoods && x.TypeMoney == typeMoneyGoods).Ico;
	}

	[ContextMenu("PrinIds")]
	void PrinIds()
	{
		string Log = string.Empty;
		int index = 0;
		All.ForEach(item =>
		{
			// Editor-only rewrite: skips the first item, then keeps each key's last dot segment
			// under the app identifier, so a key ending in .gems becomes identifier.gems.
			if (index == 0) { index++; return; }
			var itemSplit = item.Key.Split('.');
			if (itemSplit.Length == 0) return;
			var lastName = itemSplit.ToList().Last();
			item.Key = string.Format ("{0}.{1}", Application.identifier, lastName);
			Log += string.Format ("{0}\n", item.Key);
			index++;
		});
		Debug.Log(Log);
	}
}
