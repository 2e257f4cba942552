#region


#endregion

/// <summary>
/// Class with constant variables
/// </summary>
public static class Constants
{
    /// <summary>
    /// Max number of cats and capsules on scene
    /// </summary>
    public const int MaxNumberOfObjectsInRegion = 16;

    /// <summary>
    /// Merge radius between cats
    /// </summary>
    public const float RadiusOfMergeCats = 4;

    /// <summary>
    /// Count cats on earth at the start of the game
    /// </summary>
    public const int CatsInEachRegion = 6;

    /// <summary>
    /// Default scale factor
    /// </summary>
    public const float BaseScaleFactor = 0.276f;

    /// <summary>
    /// Max number of region in the game
    /// </summary>
    public const int MaxNumberOfRegion = 5;

    /// <summary>
    /// Time of changing background on the main scene
    /// </summary>
    public const float TimeOfChangingBackgrounds = 0.5f;

    public const float ChanceOfStartCatLevel = 0.2f;
    public const int VersionSaveData = 2;
    public const string AmplitudeIdSaveKey = "amplitudeId";
    public const string AmplitudePossibilitySendIdSaveKey = "AmplitudePossibilitySend";
    public const string PrefsSaveKey = "Data";
    public const string PrefsDoubtfulSaveKey = "DoubtfulData";
    public const string IosPrefixKey = "DORDEVEL_CLOUD_";
    public const float SoundVolumeMax = 1;
    public const float MusicVolumeMax = 0.3f;

    /// <summary>
    /// Returns 2 * 60 * 60 = 7200, two hours when counted in seconds.
    /// </summary>
    public static long DoubleCoinsTime
    {
        get { return 2 * 60 * 60; }
    }
}
