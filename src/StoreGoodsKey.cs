/*
 * Serializable wrapper around a product key string that converts implicitly to and from string.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreGoodsKey
{
	public string Key;

	public static implicit operator StoreGoodsKey(string value)
	{
		var storeKey = new StoreGoodsKey();
		storeKey.Key = value;
		return storeKey;
	}

	/// <summary>
	/// Converting a null wrapper throws NullReferenceException, since Key is read from it.
	/// </summary>
	public static implicit operator string(StoreGoodsKey value)
	{
		return value.Key;
	}
}
