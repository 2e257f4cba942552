/*
 * Thin accessor over a PlayerGraphicSettings instance. It exposes the original resolution as a
 * Vector2 and reads or writes the dictionary of quality indices per type. The dictionary is shared
 * by reference: SetRecomendedSettings replaces it as a whole, while SetIdOfSetting edits single
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerGraphicSettingsWrapper
{
    private PlayerGraphicSettings playerGraphicSettings;

    public PlayerGraphicSettingsWrapper(PlayerGraphicSettings playerGraphicSettings)
    {
        this.playerGraphicSettings = playerGraphicSettings;
    }

    public Vector2 GetOriginalScreenResolution()
    {
        return new Vector2(playerGraphicSettings.OriginalScreenWidth, playerGraphicSettings.OriginalScreenHeight);
    }

    public Dictionary<GraphicSettings.GraphicSettingsType, int> GetQualitySettings
    {
        get { return playerGraphicSettings.GraphicQualitySettings; }
    }

    public Dictionary<GraphicSettings.GraphicSettingsType, int> SetRecomendedSettings
    {
        set { playerGraphicSettings.GraphicQualitySettings = value; }
    }
     
    /// <summary>
    /// Each dictionary method from here on throws while no dictionary has been assigned.
    /// </summary>
    public bool IsContainsSetting(GraphicSettings.GraphicSettingsType type)
    {
        return playerGraphicSettings.GraphicQualitySettings.ContainsKey(type);
    }

    public int GetIdOfSetting(GraphicSettings.GraphicSettingsType type)
    {
        // Throws KeyNotFoundException when the type has no stored index, so check
        // IsContainsSetting first.
        return playerGraphicSettings.GraphicQualitySettings[type];
    }

    public void SetIdOfSetting(GraphicSettings.GraphicSettingsType type, int id)
    {
        // Adds the entry when it is missing, otherwise overwrites it.
        playerGraphicSettings.GraphicQualitySettings[type] = id;
    }
}
