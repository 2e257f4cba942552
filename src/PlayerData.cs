using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The save root: the SaveData graph, kept in PlayerPrefs as a Base64 BinaryFormatter string.
/// </summary>
public static class PlayerData
{
    private static SaveData saveData;
    private static bool isInited;

    public static bool IsInited { get { return isInited; } }

    public static PlayerProgressDataWrapper PlayerProgressData { get; private set; }
    public static PlayerResourcesDataWrapper PlayerResourcesData { get; private set; }
    public static PlayerTimersDataWrapper PlayerTimersDataWrapper { get; private set; }
    public static PlayerStatisticDataWrapper PlayerStatisticData { get; private set; }
    public static PlayerGraphicSettingsWrapper PlayerGraphicSettings { get; private set; }

    /// <summary>
    /// Session values, not saved.
    /// </summary>
    public static bool Root { get; set; }
    public static int ActualRegion { get; set; }
    public static bool IsMagnetActivated { get; set; }

    /// <summary>
    /// Loads the save or creates one. True only on the first call.
    /// </summary>
    public static bool Init()
    {
        if (isInited) return false;

        string savedText = PlayerPrefs.GetString(Constants.PrefsSaveKey, string.Empty);
        bool isFirstRun = string.IsNullOrEmpty(savedText);

        if (isFirstRun)
        {
            saveData = new SaveData
            {
                SoundVolume = Constants.SoundVolumeMax,
                MusicVolume = Constants.MusicVolumeMax
            };
        }
        else
        {
            saveData = Deserialize(savedText);
            // One version step per call; this many steps lift any older save to the current one.
            for (int i = 0; i < Constants.VersionSaveData; i++)
            {
                saveData.UpdateSave();
            }
        }

        PlayerProgressData = new PlayerProgressDataWrapper(saveData.ProgressData);
        PlayerResourcesData = new PlayerResourcesDataWrapper(saveData.ResourcesData);
        PlayerTimersDataWrapper = new PlayerTimersDataWrapper(saveData.TimersData);
        PlayerStatisticData = new PlayerStatisticDataWrapper(saveData.StatisticData);
        PlayerGraphicSettings = new PlayerGraphicSettingsWrapper(saveData.GraphicSettings);
        ActualRegion = 0;
        isInited = true;

        if (isFirstRun)
        {
            PlayerGraphicSettings.SetRecomendedSettings = GraphicSettings.GetRecomendedGraphicSettings();
        }
        if (PlayerGraphicSettings.GetQualitySettings != null)
        {
            GraphicSettings.LoadGraphicSettings();
        }

        return true;
    }

    public static void Save()
    {
        saveData.SaveCount++;
        saveData.LastSave = DateTime.Now;
        if (TimeController.Instance != null)
        {
            TimeController.Save();
        }

        PlayerPrefs.SetString(Constants.PrefsSaveKey, Serialize(saveData));
        PlayerPrefs.Save();
    }

    public static uint GetCountSaves { get { return saveData.SaveCount; } }

    /// <summary>
    /// Server time of the last save; -1 or 0 means never synchronized.
    /// </summary>
    public static double GetSyncTimeOfLastSave
    {
        get { return saveData.LastSaveSynchronized; }
        set { saveData.LastSaveSynchronized = value; }
    }

    public static float SoundVolume
    {
        get { return saveData.SoundVolume; }
        set { saveData.SoundVolume = value; }
    }

    public static float MusicVolume
    {
        get { return saveData.MusicVolume; }
        set { saveData.MusicVolume = value; }
    }

    /// <summary>
    /// The player's consent to analytics; allowed unless it was stored as 0.
    /// </summary>
    public static bool IsAnaliticsAvailable
    {
        get { return PlayerPrefs.GetInt(Constants.AmplitudePossibilitySendIdSaveKey, 1) != 0; }
    }

    /// <summary>
    /// Coins from taps are doubled while the double-coins timer runs.
    /// </summary>
    public static float GetBonusCoinFactor
    {
        get
        {
            TimerObject timer = TimeController.Instance != null ? TimeController.Instance.GetTimer(TypeTimer.DoubleCoinsTimer) : null;
            return timer != null && !timer.IsDone ? 2f : 1f;
        }
    }

    private static string Serialize(SaveData data)
    {
        using (var stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, data);
            return Convert.ToBase64String(stream.ToArray());
        }
    }

    private static SaveData Deserialize(string text)
    {
        using (var stream = new MemoryStream(Convert.FromBase64String(text)))
        {
            return (SaveData)new BinaryFormatter().Deserialize(stream);
        }
    }
}
