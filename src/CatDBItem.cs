/*
 * Serializable catalogue entry for one cat, holding its sprite, texts, diamond price,
 * coin-per-second rate and display scale.
 */
using UnityEngine;

[System.Serializable]
public class CatDBItem
{
    [HideInInspector]
    public int IdUniverse;
	public int IdRegion;
    public Sprite CatSprite;
    public string Name;
    public string Description;
    public bool IsRobotic;
    public int PriceDiamond;
    public float CoinPerSecond;
	public string Meters;
    public float ScaleFactor = 1;
}
