using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The levels of every improvement; level 0 is the state before any purchase.
/// </summary>
[CreateAssetMenu(menuName = "GameConfigs/Base/Improvements")]
public class ImprovementsAsset : ScriptableObject
{
    public List<ImprovementInfo> Improvements;

    [Serializable]
    public class ImprovementInfo
    {
        public TypeImprovement Type;
        public List<ImprovementLevelInfo> Levels;
    }
}
