/*
 * Loads the asset on first use, copies each universe's creatures into a cached array and stamps
 * every creature with its universe index. All lookups then index those arrays.
 */
using UnityEngine;

/// <summary>
/// Creature data from the first CatsAndUniversesAsset under Resources.
/// </summary>
public static class CatsAndUniversesDB
{
    private static CatsAndUniversesAsset current;
    private static CatDBItem[][] catsOfUniverses;

    private static CatsAndUniversesAsset Current { get { return current ?? Init(); } }

    private static CatsAndUniversesAsset Init()
    {
        // An empty path searches all of Resources; with no asset present, indexing [0] throws.
        current = Resources.LoadAll<CatsAndUniversesAsset>(string.Empty)[0];
        catsOfUniverses = new CatDBItem[current.Universes.Count][];
        for (int universe = 0; universe < current.Universes.Count; universe++)
        {
            catsOfUniverses[universe] = current.Universes[universe].Cats.ToArray();
            foreach (CatDBItem cat in catsOfUniverses[universe])
            {
                // This writes into the asset's shared CatDBItem objects, so every holder of one
                // sees its universe index.
                cat.IdUniverse = universe;
            }
        }
        return current;
    }

    public static CatDBItem[] GetAllCatInfos(int universe)
    {
        // Checks the field instead of using Current because the arrays below are filled only by
        // Init.
        if (current == null) Init();
        return catsOfUniverses[universe];
    }

    /// <summary>
    /// Null for an id past the universe's last creature.
    /// </summary>
    public static CatDBItem GetCatInfo(int universe, int idCat)
    {
        CatDBItem[] cats = GetAllCatInfos(universe);
        // A negative id also gives null.
        return idCat >= 0 && idCat < cats.Length ? cats[idCat] : null;
    }

    public static bool IsLastCatInUniverse(int universe, CatDBItem catInfo)
    {
        CatDBItem[] cats = GetAllCatInfos(universe);
        // Compares references, so only the object from this DB matches, and null is never last.
        return catInfo != null && cats[cats.Length - 1] == catInfo;
    }

    public static Sprite GetSpriteOfRegionInUniverse(int universe, int region)
    {
        return Current.Universes[universe].RegionBackgrounds[region];
    }
}
