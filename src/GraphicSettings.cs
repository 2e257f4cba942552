/*
 * Loads a GraphicSettings asset from Resources on first access and caches it in a static field,
 * then works from its list of per-type rate lists. GetRecomendedGraphicSettings turns screen size,
 * video memory and maximum texture size into an index per setting type. LoadGraphicSettings reads
 * the player's saved indices through PlayerData.PlayerGraphicSettings, looks each one up in the
 * matching Rate list, and applies the value to Screen or QualitySettings. It then raises
 * RefreshGraphicSettingsEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[CreateAssetMenu(menuName = "GameConfigs/Base/GraphicSettings")]
public class GraphicSettings : ScriptableObject
{
    public static Action RefreshGraphicSettingsEvent;

    private static GraphicSettings instance;

    public List<GraphicSettingsItem> AllSettings;

    /// <summary>
    /// The asset is loaded on the first read; later reads return the cached instance.
    /// </summary>
    private static GraphicSettings current { get { return instance ?? Init(); } }

    private static GraphicSettings Init()
    {
        // Takes the first GraphicSettings asset found anywhere under Resources; if there is none,
        // indexing [0] throws.
        instance = Resources.LoadAll<GraphicSettings>(string.Empty)[0];
        return instance;
    }

    /// <summary>
    /// Returns one index per type listed in AllSettings. ShadowResolution gets no entry, and a type
    /// listed twice makes Add throw.
    /// </summary>
    public static Dictionary<GraphicSettingsType, int> GetRecomendedGraphicSettings()
    {
        Dictionary<GraphicSettingsType, int> result = new Dictionary<GraphicSettingsType, int>();
        // The longer screen side in pixels; graphicsMemorySize is in megabytes.
        float maxSize = Mathf.Max(Screen.width, Screen.height);
        int vram = SystemInfo.graphicsMemorySize;
        int textureSize = SystemInfo.maxTextureSize;
        int RAM = SystemInfo.systemMemorySize;

        foreach (GraphicSettingsItem settingItem in current.AllSettings)
        {
            switch (settingItem.Type)
            {
                case GraphicSettingsType.Resolution:
                    // Starts at 3, and each rule that matches overwrites the value, so later rules
                    // win. For example, vram 256 with maxSize 800 gives 2, vram 512 with maxSize
                    // 1920 gives 1, and vram 1024 keeps 3.
                    int resolutionQuality = 3;

                    if (vram == 512 && maxSize > 1280) resolutionQuality = 1;
                    if (vram == 256 && maxSize > 960) resolutionQuality = 1;
                    if (vram == 256 && maxSize <= 960 && maxSize > 512) resolutionQuality = 2;
                    if (vram < 256) resolutionQuality = 1;

                    result.Add(GraphicSettingsType.Resolution, resolutionQuality);
                    break;
                case GraphicSettingsType.TextureQuality:
                    // The checks use exact sizes: 4096 gives 2, 2048 gives 1, anything below 2048
                    // gives 0, and any other size of 2048 or more keeps 3.
                    int textureQuality = 3;

                    if (textureSize == 4096) textureQuality = 2;
                    if (textureSize == 2048) textureQuality = 1;
                    if (textureSize < 2048) textureQuality = 0;

                    result.Add(GraphicSettingsType.TextureQuality, textureQuality);
                    break;
                case GraphicSettingsType.LodBias:
                    // Uses the same mapping from maxTextureSize as the texture quality index.
                    int lodBias = 3;

                    if (textureSize == 4096) lodBias = 2;
                    if (textureSize == 2048) lodBias = 1;
                    if (textureSize < 2048) lodBias = 0;

                    result.Add(GraphicSettingsType.LodBias, lodBias);

                    break;
                case GraphicSettingsType.ShadowDistance:

                    // LoadGraphicSettings reads index 0 as shadows off. A device with 512 MB or
                    // less of video memory gets 0, and others get 2.
                    int isEnabled = 2;

                    if (vram <= 512) isEnabled = 0;

                    result.Add(GraphicSettingsType.ShadowDistance, isEnabled);

                    break;
                // No recommendation is made for this type, so it is left out of the result.
                case GraphicSettingsType.ShadowResolution:
                    break;
            }
        }

        return result;
    }

    public static void LoadGraphicSettings()
    {
        // The dictionary must already be assigned, because a null value throws at ContainsKey.
        // Types missing from it are skipped and keep their current Unity values.
        Dictionary<GraphicSettingsType, int> playerGraphicSettings = PlayerData.PlayerGraphicSettings.GetQualitySettings;
        foreach (GraphicSettingsItem settingItem in current.AllSettings)
        {

            if (!playerGraphicSettings.ContainsKey(settingItem.Type)) continue;

            switch (settingItem.Type)
            {
                case GraphicSettingsType.Resolution:
                    // Scales the resolution captured when the player settings were created by the
                    // rate at the chosen index. For example, 1920x1080 with rate 0.5 becomes
                    // 960x540 in full screen, and fractional pixels are truncated.
                    Vector2 recoomendedResolution = PlayerData.PlayerGraphicSettings.GetOriginalScreenResolution() * settingItem.Rate[playerGraphicSettings[settingItem.Type]];
                    Screen.SetResolution((int)recoomendedResolution.x, (int)recoomendedResolution.y, true);
                    break;
                case GraphicSettingsType.LodBias:
                    QualitySettings.lodBias = settingItem.Rate[playerGraphicSettings[settingItem.Type]];
                    break;
                case GraphicSettingsType.ShadowResolution:
                    // The float rate is truncated to a ShadowResolution enum value.
                    QualitySettings.shadowResolution = (ShadowResolution)settingItem.Rate[playerGraphicSettings[settingItem.Type]];
                    break;
                case GraphicSettingsType.ShadowDistance:
                    // Index 0 turns shadows off whatever the rate list holds. Any other index
                    // enables hard shadows and uses its rate as the shadow distance.
                    if (playerGraphicSettings[settingItem.Type] == 0)
                    {
                        QualitySettings.shadows = ShadowQuality.Disable;
                    }
                    else
                    {
                        QualitySettings.shadows = ShadowQuality.HardOnly;
                        QualitySettings.shadowDistance = settingItem.Rate[playerGraphicSettings[settingItem.Type]];
                    }
                    break;
                case GraphicSettingsType.TextureQuality:
                    // The rate is the number of mip levels dropped from every texture, truncated
                    // to int; 0 means full resolution.
                    QualitySettings.masterTextureLimit = (int)settingItem.Rate[playerGraphicSettings[settingItem.Type]];
                    break;
            }
        }

        // Listeners are notified even when no setting was applied.
        HardCallRefreshGraphicSettingsEvent();
    }

    public static GraphicSettingsItem GetSetting(GraphicSettingsType type)
    {
        // Returns the first item of the given type, or null when none is listed.
        return current.AllSettings.Find(x => x.Type == type);
    }

    public static void HardCallRefreshGraphicSettingsEvent()
    {
        // Invoking the event with no subscribers would throw a NullReferenceException.
        if (RefreshGraphicSettingsEvent != null)
            RefreshGraphicSettingsEvent();
    }

    public enum GraphicSettingsType
    {
        Resolution,
        TextureQuality,
        LodBias,
        ShadowResolution,
        ShadowDistance
    }

    [Serializable]
    public class GraphicSettingsItem
    {
        public GraphicSettingsType Type;
        /// <summary>
        /// Indexed by the stored quality index; an index past the end of the list throws.
        /// </summary>
        public List<float> Rate;
    }
}
