/*
 * Serializable counters and one-time flags for play statistics. Every field starts at its type
 * default except NextCountTappedCatsForSendToAmplitude, which starts at 100.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerStatisticData
{
    public bool IsIntoComicsShown;
    public bool IsFirstPlay;
    public bool TutorialCame;
    public bool ItRatedUs;
    public int Session;
    public ulong spendCrystalsAtLastSession;
    public ulong spendCoinsAtLastSession;
    public ulong SpentDiamondForAllGame;
    public int CountUsingMagnet;
    public int CountOpenedCatsShop;
    public int CountOpenedUpgradeShop;
    public int CountChangeRegions;
    public int CountGotX2Effect;
    public int CountGlobalTappedCats;
    public bool IsTappingShowed;
    public int NextCountTappedCatsForSendToAmplitude = 100;
}
