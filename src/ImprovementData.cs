/*
 * Serializable state of one improvement: a set of flags, an id fixed at construction, and a level
 * changed only through AddLevel, ResetLevel and HardSetLevel.
 */
using UnityEngine;
using System;

[Serializable]
public class ImprovementData
{
    private readonly int id;
    public bool IsActive = true;
    public bool IsAccessible = false;
    public bool WasTheFirstPurchase = false;
    public bool IsBoughtForUsing = false;
    private int level;

    /// <summary>
    /// The parameterless constructor leaves both id and level at 0.
    /// </summary>
    public ImprovementData()
    {
            
    }

    public ImprovementData(int id)
    {
        this.id = id;
        level = 0;
    }

    public int Id { get { return id; } }

    public int Level { get { return level; } }

    public int AddLevel()
    {
        // Returns the level after the increment, so a first call gives 1.
        return level += 1;
    }

    public void ResetLevel()
    {
        level = 0;
    }

    public void HardSetLevel(int newLevel)
    {
        level = newLevel;
    }

}
