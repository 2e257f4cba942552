/*
 * Game setup. When PlayerData.Init returns true, it lowers quality settings, keeps the screen from
 * sleeping, records the root check and starts TimeController; otherwise it only forces a
 * graphics-settings refresh.
 */
using UnityEngine;
using Dordevel;

public static class InitGameScript
{
    public static void Init()
    {
        if (PlayerData.Init())
        {
            QualitySettings.softVegetation = false;
            QualitySettings.pixelLightCount = 0;
            QualitySettings.realtimeReflectionProbes = false;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
            Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier1;

            Screen.sleepTimeout = -1;
            PlayerData.Root = RootChecker.IsRootedDevice();
            TimeController.Init();
        }
        else
        {
            GraphicSettings.HardCallRefreshGraphicSettingsEvent();
        }
    }
}
