/*
 * Root save object: its constructor builds every data section and stamps the current format
 * version, and UpdateSave upgrades older versions.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveData
{    
    private const int LAST_MAJOR_VERSION = 2;

    /// <summary>
    /// Set only by the constructor and by UpdateSave, which compares it against LAST_MAJOR_VERSION.
    /// </summary>
    private int version;
    
    public uint SaveCount;
    public bool NoAds;
    public float MusicVolume;
    public float SoundVolume;
    public PlayerResourcesData ResourcesData;
    public PlayerProgressData ProgressData;
    public PlayerStatisticData StatisticData;
    public PlayerGraphicSettings GraphicSettings;
    public PlayerTimersData TimersData;
    public DateTime LastSave = DateTime.MinValue;
    public double LastSaveSynchronized = -1;

    public SaveData()
    {
        ResourcesData = new PlayerResourcesData();
        ProgressData = new PlayerProgressData();
        StatisticData = new PlayerStatisticData();
        GraphicSettings = new PlayerGraphicSettings();
        TimersData = new PlayerTimersData();

        version = LAST_MAJOR_VERSION;
    }

    public void UpdateSave()
    {
        // Migrates one step per call. A version 1 save gets fresh timer data and becomes 2, and
        // version 0 becomes 1 with no other change. Versions above 2 are left untouched.
        if (version == LAST_MAJOR_VERSION) return;

        if (version < LAST_MAJOR_VERSION)
        {
            if (version == 1)
            {
                TimersData = new PlayerTimersData();
            }

            version++;
        }
    }
}
