/*
 * Pause dialog that freezes the game by setting timeScale to 0 on Show, and sets it back to 1
 * before closing, going to the menu or restarting.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseDialog : DialogSingleton<PauseDialog>
{
    public void OnClose()
    {
        Hide();
        Time.timeScale = 1;
    }

    public void OnMenu()
    {
        Time.timeScale = 1;
        // The load waits 0.05 s on a DOTween sequence, which can advance now that timeScale is 1
        // again.
        DOTween.Sequence().AppendInterval(0.05f).AppendCallback(() =>
        {
            HideImmediately();
            SceneManager.LoadScene("Levels");
        });
    }

    public void OnResart()
    {
        Time.timeScale = 1;
        HideImmediately();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public override void Show()
    {
        Time.timeScale = 0;
        base.Show();
    }
}
