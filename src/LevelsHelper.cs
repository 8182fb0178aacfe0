/*
 * Fills the level scroll view for the selected pre-level, grouping level previews into page
 * containers, and keeps the page counter text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsHelper : MonoBehaviour
{
    [SerializeField]
    private ScrollRect levelsScrollRect;
    [SerializeField]
    private GameObject levelContentPreviewPrefab;
    [SerializeField]
    private GameObject levelPreviewPrefab;

    [SerializeField]
    private Text pageText;

    [SerializeField]
    private int levelsOnPage;

    private int pageCount = 0;
    // Use this for initialization
    void Start()
    {

        PreLevelViewData preLevelViewData = GameManager.Instance.FindPreLevelViewDataById(GameManager.Instance.currentPreLevelId);

        GameObject levelContentObj = null;

        int number = 1;
        int preCount = 0;

        for (int i = 0; i < preLevelViewData.levels.Length; i++)
        {
            // A new page container starts every levelsOnPage levels: with 6 per page and 14
            // levels, pages begin at levels 0, 6 and 12, giving 3 pages. A levelsOnPage of 0 makes
            // the modulo throw.
            if(preCount++ % levelsOnPage == 0)
            {
                levelContentObj = Instantiate(levelContentPreviewPrefab, levelsScrollRect.content);
            }

            GameObject obj = Instantiate(levelPreviewPrefab, levelContentObj.transform);
            LevelPreview levelPreview = obj.GetComponent<LevelPreview>();
            levelPreview.Init(number++, preLevelViewData.levels[i], GameManager.Instance.data.FindLevelDataById(GameManager.Instance.currentPreLevelId, preLevelViewData.levels[i].id));
        }

        levelsScrollRect.horizontalNormalizedPosition = 0;

        // The page count is taken from the content's children, so it counts only page containers
        // when the content starts empty.
        pageCount = levelsScrollRect.content.childCount;
    }

    public void OnPageChanged(int index, GameObject obj)
    {
        // index is zero-based, so the first of 3 pages reads 1/3.
        pageText.text = (index+1) + "/" + pageCount;
    }
}
