/*
 * Shows a 0–3 diamond count by putting the unlocked sprite on the first, second and third image in
 * turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondsGroup : MonoBehaviour
{
    [SerializeField] private Sprite unlockedDiamond;

    [SerializeField] private Image diamondImage0;
    [SerializeField] private Image diamondImage1;
    [SerializeField] private Image diamondImage2;

    public void Init(int diamonds)
    {
        // Sprites are only set, never reverted, so a later Init with a smaller count leaves
        // earlier icons unlocked; counts above 3 act as 3.
        if (diamonds > 0)
            diamondImage0.sprite = unlockedDiamond;
        if (diamonds > 1)
            diamondImage1.sprite = unlockedDiamond;
        if (diamonds > 2)
            diamondImage2.sprite = unlockedDiamond;
    }
}
