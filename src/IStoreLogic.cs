/*
 * Contract for an in-app store: set up, buy goods by key, and read localized product texts by key,
 * with events for setup, completed and ended purchases.
 */
using System;

public interface IStoreLogic
{
    event Action<int, TypeMoney, string> BuyCompliteEvent;
    event Action InitedEvent;
    event Action BuyProcedureEndEvent;

    void Init();
    bool IsInitialized();
    void BuyGoods(string key);
    void BuyComplite(string key);
    string GetProductLocalizedTitleById(string key);
    string GetProductLocalizedDescriptionById(string key);
    string GetProductLocalizedPriceById(string key);
    void SetSounds(SoundName soundFine, SoundName soundFatal);
}
