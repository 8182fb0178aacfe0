/*
 * Public handlers for UI events: scene loading, restarting through the messenger, quitting,
 * opening the settings and pause dialogs, and choosing where Play leads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Callbacks : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        // The load runs 0.05 seconds later as a DOTween callback, not inside the calling event.
        DOTween.Sequence().AppendInterval(0.05f).AppendCallback(() => SceneManager.LoadScene(sceneName));
    }

    public void Restart()
    {
        // Restart only raises OnPlayerDied; whatever listens to that event carries out the reset.
        Messenger.Invoke(Events.OnPlayerDied);
    }
    
    public void Exit()
    {
        Application.Quit();
    }
    
    public void ShowSettingsDialog()
    {
        DialogSingleton<SettingsDialog>.Instance.Show();
    }
    
    public void ShowPauseDialog()
    {
        DialogSingleton<PauseDialog>.Instance.Show();
    }
    
    public void OnPlay()
    {
        // While the tutorial flag is false, Play sends the player to the Tutorial scene; once it
        // is set, Play goes to Levels.
        if (!GameManager.Instance.data.tutorial)
        {
            SceneManager.LoadScene("Tutorial");
        }
        else
        {
            SceneManager.LoadScene("Levels");
        }
    }
}
