/*
 * Builds one shop row per opened creature kind and routes each row's buy request through a room
 * check, then either a rewarded ad or a money check and withdrawal, before the creature is
 * granted. Rows are refreshed every frame while the popup is active. Each attempt is reported to
 * analytics with how many of that kind were bought with that money. When room or money is short,
 * the shop closes and another popup takes its place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

/// <summary>
/// Creature shop: a row per opened kind (the universe's last creature is never sold), bought with
/// coins, diamonds or a rewarded ad.
/// </summary>
public class CatShopPopup : FallAnimationPopup
{
    [Header("Settings of popup window")]
    [SerializeField]
    private GameObject catShopElemPrefab;

    [SerializeField]
    private Transform parentForElements;

    private readonly List<CatShopElem> elements = new List<CatShopElem>();

    /// <summary>
    /// Needs at least one row, so at least one opened creature in a universe of two or more; with
    /// no rows, elements[0] throws.
    /// </summary>
    public GameObject GetBuyForCoinsButtonInTheFirstElement()
    {
        return elements[0].GetBuyForCoinsButton();
    }

    protected override void Init()
    {
        base.Init();

        var cats = CatsAndUniversesDB.GetAllCatInfos(PlayerData.PlayerProgressData.GetActualUniverse);
        // The upper bound of cats.Length - 1 keeps the last creature out: with 5 kinds and 7
        // opened, 4 rows are built.
        int countOpenedCats = Mathf.Clamp(PlayerData.PlayerProgressData.GetCountOpenedCats(), 0, cats.Length - 1);
        for (int i = 0; i < countOpenedCats; i++)
        {
            var element = Instantiate(catShopElemPrefab, parentForElements).GetComponent<CatShopElem>();
            element.transform.localScale = Vector3.one;
            element.Init(i, true);
            element.TryBuyEvent += TryBuyCat;
            elements.Add(element);
        }
    }

    private void Update()
    {
        // Rows are polled each frame, not told of money changes, so their access follows the
        // player's balance while the shop is open.
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].RefreshAccess();
        }
    }

    private void TryBuyCat(CatShopElem element, TypeMoney typeMoney)
    {
        int idCat = element.GetIdCat;
        // Free buys are not counted. For paid ones the earlier count is logged as it is on failure
        // and plus one on success: after 2 coin buys, a third logs 3.
        int count = typeMoney == TypeMoney.Free ? 0 : PlayerData.PlayerProgressData.GetCountOfBoughtCat(idCat, typeMoney);

        // The room check comes first, so no ad is shown and no money is taken when the region is
        // full.
        if (!HasRoomForCat(idCat))
        {
            Analitics.TryBuyCat(typeMoney, idCat, count, false);
            Close();
            GuiController.Instance.OpenNoRoomPopup(idCat);
            return;
        }

        if (typeMoney == TypeMoney.Free)
        {
            // The creature is given only inside the ad callback, and free buys skip the TryBuyCat
            // report.
            DordevelLocator.getPlugin().ShowRewardedVideoAd(() =>
            {
                Analitics.AdsShowFreeCat(idCat);
                GiveCat(element, idCat, typeMoney);
            });
            return;
        }

        double price = typeMoney == TypeMoney.Coin ? element.GetCoinsPrice : element.GetDiamondPrice;
        if (!PlayerData.PlayerResourcesData.IsEnoughtMoneyForRemove(price, typeMoney))
        {
            Analitics.TryBuyCat(typeMoney, idCat, count, false);
            OpenNoMoneyPopup(typeMoney);
            return;
        }

        // Money is removed before the creature is given; the success report comes last.
        PlayerData.PlayerResourcesData.RemoveMoney(price, typeMoney);
        GiveCat(element, idCat, typeMoney);
        Analitics.TryBuyCat(typeMoney, idCat, count + 1, true);
    }

    private void GiveCat(CatShopElem element, int idCat, TypeMoney typeMoney)
    {
        PlayerData.PlayerProgressData.AddBoughtCat(idCat, typeMoney);
        // The new creature is placed at a random point in the life zone.
        GameController.Instance.CreateCat(idCat, CatsLifeZone.GetRandomVector2, true);
        // The ad may end after the shop has closed.
        if (element != null)
        {
            element.RefreshAfterBought();
        }
    }

    /// <summary>
    /// Region 0 shares its room with the capsules, as capsule creation counts it.
    /// </summary>
    private bool HasRoomForCat(int idCat)
    {
        int region = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat).IdRegion;
        // For example, region 0 with 6 creatures and 3 capsules counts 9.
        int count = PlayerData.PlayerResourcesData.GetCountCatsByRegion(region);
        if (region == 0)
        {
            count += PlayerData.PlayerResourcesData.GetCountCapsules;
        }

        // Strict less-than: with a maximum of 10, a count of 9 still has room and 10 does not.
        return count < Constants.MaxNumberOfObjectsInRegion;
    }

    /// <summary>
    /// Like the upgrade shop: the shop closes and is reopened when the player answers the shortage
    /// popup (for diamonds only on No).
    /// </summary>
    private void OpenNoMoneyPopup(TypeMoney typeMoney)
    {
        Close();
        // A fresh shop is opened, so its rows are built again by Init.
        Action action = () => GuiController.Instance.OpenCatsShopPopup();
        if (typeMoney == TypeMoney.Diamond)
        {
            GuiController.Instance.OpenNoDiamondsPopup().NoEvent += action;
        }
        else
        {
            BasePopup popup = GuiController.Instance.OpenNoCoinsPopup();
            popup.NoEvent += action;
            popup.YesEvent += action;
        }
    }
}
