/*
 * Entry scene. Awake sets up game data, the ad plugin, the store, AmplitudeLoader and
 * AdsBehaviour, and Start initializes sound and music before loading the Loading scene.
 */
using UnityEngine;
using Dordevel;
using UnityEngine.SceneManagement;

public class InitSceneScript : MonoBehaviour
{
    private void Awake()
    {
        InitGameScript.Init();
        
        DordevelLocator.getPlugin().Init();
        StoreController.Instance.Init();
        
        DordevelLocator.getPlugin().GetGameObject().AddComponent<AmplitudeLoader>();

        DordevelLocator.getPlugin().GetGameObject().AddComponent<AdsBehaviour>().Init(120); 
        
        DordevelLocator.getPlugin().HideBanner();
    }

    void Start()
    {
        SoundController.Init();
        
        MainMusicController.Init();
        // Any music volume other than zero or the maximum is snapped to the maximum, so the
        // setting acts as on or off.
        if (PlayerData.MusicVolume != 0 && PlayerData.MusicVolume != Constants.MusicVolumeMax)
        {
            PlayerData.MusicVolume = Constants.MusicVolumeMax;
        }
        MainMusicController.Volume = PlayerData.MusicVolume;
    
        SceneManager.LoadSceneAsync("Loading");
    }
}
