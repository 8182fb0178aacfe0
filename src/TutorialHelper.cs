/*
 * Runs the tutorial scene. Awake registers the Messenger handlers and sets the current level to
 * the tutorial id, and Start fades the splash out. Collected diamonds are counted. When the game
 * ends, it marks the tutorial done, shows the complete dialog, pays coinsForDiamond per diamond
 * and saves. When the player dies, Restart moves them to the spawn picked by the latest
 * SetSpawnPosition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHelper : MonoBehaviour
{
    [Serializable]
    public class Spawn
    {
        public Vector3 position;
        public Vector3 eulerAngles;
    }

    /// <summary>
    /// Stays null until SetSpawnPosition is called, and Restart reads it, so a spawn must be set
    /// before the player dies.
    /// </summary>
    Spawn spawn;
    public Spawn[] spawns;

    [SerializeField] int collectedDiamonds;

    SplashSpace splashSpace;
    PlayerController player;

    void Awake()
    {
        Messenger.RegisterAll(this);
        ISSingleton<GameManager>.Instance.currentLevelId = GameManager.TUTORIAL_ID;
    }

    void Start()
    {
        splashSpace = FindObjectOfType<SplashSpace>();
        splashSpace.GetComponent<Image>().enabled = true;
        splashSpace.FadeOut(0f, 0.25f);
    }

    public void Show(RectTransform target)
    {
        target.localScale = Vector3.zero;
        target.gameObject.SetActive(true);
        // Starting from scale zero, adding one blends the scale up to one.
        target.DOBlendableScaleBy(Vector3.one, 0.25f).SetEase(Ease.OutBack);
    }

    public void Hide(RectTransform target)
    {
        // Subtracts the scale Show added, then forces it to exactly zero before deactivating.
        DOTween.Sequence().Append(
            target.DOBlendableScaleBy(-Vector3.one, 0.25f).SetEase(Ease.InBack)
        ).AppendCallback(() =>
           {
               target.localScale = Vector3.zero;
               target.gameObject.SetActive(false);
           }
        );
    }

    [Messenger.Handler(Events.OnGameEnded, false)]
    public void OnGameEnded()
    {
        ISSingleton<GameManager>.Instance.data.tutorial = true;

        DialogSingleton<CompleteDialog>.Instance.Show(collectedDiamonds, collectedDiamonds, 0, ISSingleton<GameManager>.Instance.currentLevelId);

        if (collectedDiamonds > 0)
        {
            ISSingleton<GameManager>.Instance.data.coins += ISSingleton<GameManager>.Instance.coinsForDiamond * collectedDiamonds;
        }
        ISSingleton<GameManager>.Instance.Save();
    }

    [Messenger.Handler(Events.OnPlayerDied, false)]
    public void OnPlayerDied()
    {
        StartCoroutine("Restart");
    }

    IEnumerator Restart()
    {
        splashSpace.FadeIn(2f, 0.25f);
        // The splash fades in over 2 to 2.25 seconds, so waiting 2.5 seconds means the player
        // moves while the screen is covered.
        yield return new WaitForSeconds(2.5f);

        player = FindObjectOfType<PlayerController>();

        player.Translate(spawn.position);
        player.transform.localEulerAngles = spawn.eulerAngles;
        player.Respawn();

        splashSpace.FadeOut(0f, 0.25f);
    }

    public void SetSpawnPosition(int position)
    {
        spawn = spawns[position];
    }

    [Messenger.Handler(Events.OnDiamondCollected, false)]
    public void OnDiamondCollected(Transform diamond)
    {
        collectedDiamonds++;
    }
}
