using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creatures of every universe, by id, and each universe's background per region.
/// </summary>
[CreateAssetMenu(menuName = "GameConfigs/Base/CatsAndUniverses")]
public class CatsAndUniversesAsset : ScriptableObject
{
    public List<UniverseInfo> Universes;

    [Serializable]
    public class UniverseInfo
    {
        public List<CatDBItem> Cats;
        public List<Sprite> RegionBackgrounds;
    }
}
