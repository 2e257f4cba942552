/*
 * Displays and toggles the sound and music settings, switching each volume between zero and its
 * maximum and refreshing labels and button sprites from PlayerData after every change.
 */
using UnityEngine;
using Dordevel;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public Text SoundState;
    public Text MusicState;

    public Sprite ActiveSprite;
    public Sprite DisableSprite;

    public Image ButtonSound;
    public Image ButtonMusic;

    private void OnEnable()
    {
        // Refreshes the display whenever the panel is shown, so changes made elsewhere appear.
        Show();
    }

    private void Show()
    {
        // Any volume above zero counts as on, so a partial volume still shows the active sprite.
        SoundState.text = PlayerData.SoundVolume > 0 ? Localizator.Translate("on").ToUpper() : Localizator.Translate("off").ToUpper();
        ButtonSound.sprite = (PlayerData.SoundVolume > 0) ? ActiveSprite : DisableSprite;
        
        MusicState.text = (PlayerData.MusicVolume > 0) ? Localizator.Translate("on").ToUpper() : Localizator.Translate("off").ToUpper();
        ButtonMusic.sprite = (PlayerData.MusicVolume > 0) ? ActiveSprite : DisableSprite;
    }

    public void ToggleSound()
    {
        // Turning sound on always restores the maximum, not the previous level.
        PlayerData.SoundVolume = PlayerData.SoundVolume > 0 ? 0 : Constants.SoundVolumeMax;
        // The new value goes to the live controller right away, and Show then redraws from it.
        SoundController.Volume = PlayerData.SoundVolume;

        Show();
    }

    public void ToggleMusic()
    {
        PlayerData.MusicVolume = (PlayerData.MusicVolume > 0) ? 0 : Constants.MusicVolumeMax;
        MainMusicController.Volume = PlayerData.MusicVolume;

        Show();
    }

    public void MoreGames()
    {
        Application.OpenURL("market://search?q=pub:Selrarel");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
