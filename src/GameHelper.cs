/*
 * Tracks the diamonds and coins picked up during one level run and settles them when the level
 * ends. Messenger events drive it: each collect event bumps a counter, and player death fades the
 * splash screen in and reloads the scene. Game end records the best diamond count, unlocks the
 * next level, shows the result dialog, credits coins and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHelper : MonoBehaviour
{
    [SerializeField]
    private int collectedDiamonds;
    [SerializeField]
    private int collectedCoins;

    private SplashSpace splashSpace;

    private void Awake()
    {
        Messenger.RegisterAll(this);
    }

    private void Start()
    {
        splashSpace = FindObjectOfType<SplashSpace>();
        splashSpace.GetComponent<Image>().enabled = true;
        splashSpace.FadeOut();
    }

    [Messenger.Handler(Events.OnPlayerDied)]
    public void OnPlayerDied()
    {
        StartCoroutine("Restart");
    }

    [Messenger.Handler(Events.OnGameEnded)]
    public void OnGameEnded()
    {
        int collectedDiamondsOld = GameManager.Instance.UpdateLevel(GameManager.Instance.currentPreLevelId, GameManager.Instance.currentLevelId, collectedDiamonds);

        // UpdateLevel returns the previous best, so difference is the gain: an old best of 1 and a
        // run of 3 give 2, and a worse run gives a negative value.
        int difference = collectedDiamonds - collectedDiamondsOld;

        MyAnalytics.CustomEvent(MyAnalytics.ProgressLevelCompleted,new Dictionary<string,object> {
                { "level_id", GameManager.Instance.currentLevelId },
            { "diamonds", collectedDiamonds }
            });

        GameManager.Instance.OpenNextLevel();

        DialogSingleton<CompleteDialog>.Instance.Show(difference, collectedDiamonds, collectedCoins, GameManager.Instance.currentLevelId);

        // Only new diamonds earn bonus coins: a difference of 2 with coinsForDiamond 10 adds 20 to
        // this run's coins. The dialog above was already shown with the count before this bonus.
        if (difference > 0)
        {
            collectedCoins += GameManager.Instance.coinsForDiamond * difference;
        }

        GameManager.Instance.data.coins += collectedCoins;
        GameManager.Instance.Save();
    }

    [Messenger.Handler(Events.OnDiamondCollected)]
    public void OnDiamondCollected(Transform diamond)
    {
        collectedDiamonds++;
    }
    [Messenger.Handler(Events.OnCoinCollected)]
    public void OnCoinCollected()
    {
        collectedCoins++;
    }

    private IEnumerator Restart()
    {
        splashSpace.FadeIn(2);
        // Waits half a second past the two-second fade, then reloads the active scene.
        yield return new WaitForSeconds(2.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


}
