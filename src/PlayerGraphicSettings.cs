/*
 * Serializable per-player graphics state: the screen size read at construction, and the chosen
 * index per setting type, which stays null until assigned through the property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerGraphicSettings
{
    private int originalScreenWidth;
    private int originalScreenHeight;

    private Dictionary<GraphicSettings.GraphicSettingsType, int> graphicQualitySettings;


    public PlayerGraphicSettings()
    {
        // Capturing the size once gives LoadGraphicSettings a fixed base to scale. Repeated
        // resolution changes therefore do not compound.
        originalScreenWidth = Screen.width;
        originalScreenHeight = Screen.height;
        graphicQualitySettings = null;
    }

    public int OriginalScreenWidth { get { return originalScreenWidth; } }
    public int OriginalScreenHeight { get { return originalScreenHeight; } }
    public Dictionary<GraphicSettings.GraphicSettingsType, int> GraphicQualitySettings { get { return graphicQualitySettings; } set { graphicQualitySettings = value; } }
}
