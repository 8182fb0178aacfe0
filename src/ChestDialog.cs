/*
 * Shows a won skin by instantiating its prefab under content with a fixed scale, position and
 * rotation, and discards that preview on continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestDialog : DialogSingleton<ChestDialog>
{
    [SerializeField] private Text skinName;

    [SerializeField] private Transform content;

    private GameObject skinPreview;

    public void OnContinue()
    {
        // The preview is destroyed after 0.25 seconds rather than at once, so it still exists
        // while Hide runs.
        Destroy(skinPreview, 0.25f);
        Hide();
    }

    public void Show(SkinViewData skinViewData, bool selfLight)
    {
        GetComponentInChildren<Light>().enabled = selfLight;
        skinName.text = skinViewData.name;
        // An earlier preview is removed, so repeated Show calls keep a single instance.
        if(skinPreview != null)
            Destroy(skinPreview);
        skinPreview = Instantiate(skinViewData.prefab, content);
        skinPreview.transform.localScale = Vector3.one * 125;
        skinPreview.transform.localPosition = new Vector3(0, -50, -100);
        skinPreview.transform.localEulerAngles = new Vector3(20, 220, 16);
        Show();
    }
}
