/*
 * Reads improvement levels from an ImprovementsAsset that is loaded on first use and then cached
 * in a static field. Both public lookups find the improvement's entry by type, then index or count
 * its Levels list.
 */
using UnityEngine;

/// <summary>
/// Improvement levels from the first ImprovementsAsset under Resources.
/// </summary>
public static class ImprovementsDB
{
    private static ImprovementsAsset current;

    private static ImprovementsAsset Current
    {
        // At least one ImprovementsAsset must exist under Resources, since indexing an empty
        // result throws.
        get { return current ?? (current = Resources.LoadAll<ImprovementsAsset>(string.Empty)[0]); }
    }

    /// <summary>
    /// Null past the improvement's table.
    /// </summary>
    public static ImprovementLevelInfo GetImprovementLevelInfo(TypeImprovement typeImprovement, int level)
    {
        ImprovementsAsset.ImprovementInfo info = Current.Improvements.Find(x => x.Type == typeImprovement);
        if (info == null || level < 0 || level >= info.Levels.Count) return null;

        return info.Levels[level];
    }

    public static int GetMaxLevel(TypeImprovement typeImprovement)
    {
        ImprovementsAsset.ImprovementInfo info = Current.Improvements.Find(x => x.Type == typeImprovement);
        // With four levels the maximum is 3, because level 0 is the unbought state; an unknown
        // type gives 0.
        return info != null ? info.Levels.Count - 1 : 0;
    }
}
