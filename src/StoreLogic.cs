/*
 * Instance facade over the static Store. Init hooks relay handlers onto Store's static events that
 * re-raise this object's own events, then starts Store initialization; every other method forwards
 * straight to Store.
 */
using System;
using UnityEngine;

public class StoreLogic : IStoreLogic
{
	private IStoreLogic storeLogicImplementation;


	public event Action<int, TypeMoney, string> BuyCompliteEvent;
	public event Action InitedEvent;
	public event Action BuyProcedureEndEvent;

	public void Init()
	{
		// Each Init call adds another set of relays, so calling Init twice raises every event
		// twice.
		Store.InitedEvent += () => {
			if (InitedEvent != null)
			{
				InitedEvent();
			}
		};

		Store.BuyCompliteEvent += (count, type, id) => 
			{
				if (BuyCompliteEvent != null)
				{
					BuyCompliteEvent(count, type, id);
				}
			};
		

		Store.BuyProcedureEndEvent += () => 
		{
			if (BuyProcedureEndEvent != null)
			{
				BuyProcedureEndEvent();
			}
		};
		
		// Subscribing before this call means the relays are in place before initialization can
		// report back.
		Store.Init();
	}

	public void BuyGoods(string key)
	{
		Store.BuyGoods(key);
	}

	public void BuyComplite(string key)
	{
		// Store.BuyComplite raises its completion events before this log line runs.
		Store.BuyComplite(key);
        Debug.Log("Bought goods: " + key);
	}

	public bool IsInitialized()
	{
		return Store.IsInitialized();
	}

	public string GetProductLocalizedTitleById(string key)
	{
		return Store.GetProductLocalizedTitleById(key);
	}

	public string GetProductLocalizedDescriptionById(string key)
	{
		return Store.GetProductLocalizedDescriptionById(key);
	}

	public string GetProductLocalizedPriceById(string key)
	{
		return Store.GetProductLocalizedPriceById(key);
	}

	public void SetSounds(SoundName soundFine, SoundName soundFatal) 
	{
		Store.SoundFine = soundFine;
		Store.SoundFatal = soundFatal;
	}

	public void RestorePurchases()
	{
		Store.RestorePurchases();
	}
}
