/*
 * Level-complete dialog. Show sets the level label, counts the coin text upward once per earned
 * diamond, lights the diamond icons, schedules confetti for three or more diamonds and saves.
 * Continue loads the next level scene or returns to Levels, and restart reloads the current scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompleteDialog : DialogSingleton<CompleteDialog>
{
    [SerializeField] private Confetti confetti;
    [SerializeField] private Text      levelText;
    [SerializeField] private Text      coinsText;

    void Start()
    {
    }

    public void OnResart()
    {
        HideImmediately();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Show(int delta, int diamonds, int coins, int level)
    {
        Show();
        if (GameManager.Instance.currentLevelId == GameManager.TUTORIAL_ID)
        {
            levelText.text = "Tutorial";
        }
        else
        {
            // level is zero-based, so level 0 reads "Level 1".
            levelText.text = "Level " + (level + 1);
        }
        coinsText.text = string.Empty + coins;
        var sequance  = DOTween.Sequence();
        sequance.AppendInterval(0.75f);
        // Each of the delta steps tweens the text from cur to cur + coinsForDiamond over 0.25 s
        // and then pauses 0.25 s. For example, coins 100, delta 2 and coinsForDiamond 10 count 100
        // to 110 to 120 after the opening 0.75 s wait.
        var cur = coins;
        for (int i = 0; i < delta; i++)
        {
            var last = cur;
            cur += GameManager.Instance.coinsForDiamond;
            sequance.Append(To(coinsText, last, cur, 0.25f));
            sequance.AppendInterval(0.25f);
        }

        GetComponentInChildren<AnimatedDiamondsGroup>().Init(diamonds);
        if (diamonds > 2)
            StartCoroutine("Confetti");
        GameManager.Instance.Save();
    }

    public Tween To(Text text, float value, float endValue, float time)
    {
        // The tween reads and writes the captured value parameter, so each call keeps its own
        // running count and writes the truncated integer.
        return DOTween.To(() => value, newValue =>
        {
            value         = newValue;
            text.text = string.Empty + (int) value;
        }, endValue, time).SetEase(Ease.OutSine);

    }

    public void OnContinue()
    {
        HideImmediately();
        if (GameManager.Instance.currentLevelId == GameManager.TUTORIAL_ID)
        {
            SceneManager.LoadScene("Levels");
            return;
        }
        // A null result means there is no next level, and the player returns to level select.
        var level = GameManager.Instance.GetNextLevelScene();
        if (level != null)
        {
            GameManager.Instance.currentLevelId = level.id;
            SceneManager.LoadScene(level.scene);
        }
        else
        {
            SceneManager.LoadScene("Levels");
        }
    }

    IEnumerator Confetti()
    {
        yield return new WaitForSeconds(2f);
        confetti.PlayConfetti();
    }
}
