/*
 * Implements IStoreLogic as a placeholder store: the constructor calls Init, which is empty, the
 * purchase, restore and sound methods do nothing, and IsInitialized always reports false. None of
 * the three events is raised here.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class ExampleStoreLogic : IStoreLogic
{
    private IStoreLogic storeLogicImplementation;

    public ExampleStoreLogic() => Init();

    public event Action InitedEvent;
    public event Action BuyProcedureEndEvent;
    public event Action<int, TypeMoney, string> BuyCompliteEvent;

    /// <summary>
    /// Инициализация магазинной логики
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// Покупка
    /// </summary>
    public void BuyGoods(string key)
    {
    }

    public void BuyComplite(string key)
    {
    }

    public bool IsInitialized() => false;

    /// <summary>
    /// The title, description and price lookups return an empty string for any key, null included,
    /// without reading it.
    /// </summary>
    public string GetProductLocalizedTitleById(string key) => string.Empty;

    public string GetProductLocalizedDescriptionById(string key) => string.Empty;

    public string GetProductLocalizedPriceById(string key) => string.Empty;

    public void SetSounds(SoundName SoundFine, SoundName SoundFatal)
    {
    }

    public void RestorePurchases()
    {
    }
}
