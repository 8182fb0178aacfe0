/*
 * A trigger chest that grants a skin. When skinId is -1 the skin is random, behind the lottery
 * dialog; otherwise the skin is fixed. Either path records the chest id, saves, hides the chest
 * and shows the skin in ChestDialog.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Chest : MonoBehaviour {

    public int id;
    public int skinId = -1;
    [Range(0, 1)] public float winPropability = 0.5f;

    bool isFirstCollision = true;
    void Start()
    {
        // The chest stays visible only while GetAvalibleSkins returns non-null and this id is not
        // yet recorded as opened.
        var active = GameManager.Instance.GetAvalibleSkins() != null && !GameManager.Instance.data.IsChestWasOpened(id);
        gameObject.SetActive(active);
    }
    void OnTriggerEnter(Collider other)
    {
        if (skinId == -1)
        {
            DialogSingleton<LotoDialog>.Instance.Show(winPropability, isFirstCollision, OnCallback);
            // Only the first entry resets and spins the wheel; later entries just reopen the
            // dialog.
            isFirstCollision = false;
        }
        else
        {
            OpenSkin();
        }
    }

    /// <summary>
    /// Passed to LotoDialog as the win callback, so it runs only after a winning spin.
    /// </summary>
    public void OnCallback()
    {
        GameManager.Instance.data.chests.Add(id);
        var skin = GameManager.Instance.OpenRandomSkin();
        GameManager.Instance.Save();
        gameObject.SetActive(false);
        DialogSingleton<ChestDialog>.Instance.Show(skin, false);
    }

    public void OpenSkin()
    {
        GameManager.Instance.data.chests.Add(id);
        var skin = GameManager.Instance.OpenSkin(skinId);
        GameManager.Instance.Save();
        gameObject.SetActive(false);
        DialogSingleton<ChestDialog>.Instance.Show(skin, false);
    }
}
