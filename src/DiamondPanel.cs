/*
 * Shows up to three diamond icons as diamonds are collected: Awake registers the panel's handlers
 * with Messenger, and each OnDiamondCollected event activates the next icon in turn.
 */
using UnityEngine;

public class DiamondPanel : MonoBehaviour
{
    [SerializeField]
    private Transform diamond0;
    [SerializeField]
    private Transform diamond1;
    [SerializeField]
    private Transform diamond2;

    private int diamondCount;

    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    [Messenger.Handler(Events.OnDiamondCollected, false)]
    private void OnDiamondCollected(Transform diamond)
    {
        diamondCount++;
        // The running count picks the icon: the first collection shows diamond0 and the third
        // diamond2, while a fourth or later matches no case and changes nothing.
        switch (diamondCount)
        {
            case 1://0
                Animate(diamond0, diamond.position);
                break;
            case 2://1
                Animate(diamond1, diamond.position);
                break;
            case 3://2
                Animate(diamond2, diamond.position);
                break;
        }
    }

    private void Animate(Transform target, Vector3 position)
    {
        target.gameObject.SetActive(true);
    }
}
