/*
 * Shows one level button in the level grid, either locked or with its diamond count, and loads the
 * level scene when an unlocked button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LevelPreview : MonoBehaviour
{
    [SerializeField]
    private Image lockerImage;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private DiamondsGroup diamondsGroup;

    public LevelViewData levelViewData { get; private set; }
    public bool isEnable { get; private set; }

    public void Init(int number, LevelViewData levelViewData, LevelData levelData)
    {
        this.levelViewData = levelViewData;
        titleText.text = "" + number;

        // No save record means the level is locked: the number is hidden and the locker image
        // stays.
        if (levelData == null)
        {
            titleText.enabled = false;
        }
        else
        {
            lockerImage.enabled = false;
            diamondsGroup.Init(levelData.diamonds);
        }

        isEnable = !(levelData == null);
    }

    public void OnClick()
    {
        if (!isEnable) return;

        // After a 0.05 second DOTween interval, sets currentLevelId and then loads the scene, so
        // GameHelper.OnGameEnded can read the id in the loaded level.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.05f);
        sequence.AppendCallback(() =>
        {
            GameManager.Instance.currentLevelId = levelViewData.id;
            SceneManager.LoadScene(levelViewData.scene);
        });
    }

}
