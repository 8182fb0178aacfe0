/*
 * Settings dialog. On enable the sliders take the saved sound and music levels. A slider change
 * writes into the game data, passes the volume to Sound or Music when that is ready, and shows a
 * percentage. Closing saves, and SetLanguage passes a string to the localization service.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : DialogSingleton<SettingsDialog>
{
    [SerializeField] private Slider sounds;
    [SerializeField] private Slider music;

    [SerializeField] private Text soundsText;
    [SerializeField] private Text musicText;

    void OnEnable()
    {
        sounds.value = GameManager.Instance.data.sounds;
        music.value  = GameManager.Instance.data.music;
    }

    public void OnClose()
    {
        Hide();
        GameManager.Instance.Save();
    }

    public void OnSoundsChanged(float value)
    {
        GameManager.Instance.data.sounds = value;
        // The value is stored even when the player isn't ready, so the saved setting never depends
        // on it.
        if (Sound.IsReady)
        {
            Sound.Instance.SetVolume(value);
        }
        // The percentage is truncated, so 0.756 shows 75%.
        soundsText.text = (int)(value * 100f) + "%";
    }

    public void OnMusicChanged(float value)
    {
        GameManager.Instance.data.music = value;
        if (Music.IsReady)
        {
            Music.Instance.SetVolume(value);
        }
        musicText.text = (int) (value * 100f) + "%";
    }

    public void SetLanguage(string text)
    {
        LocalizationService.Instance.Localization = text;
    }
}
