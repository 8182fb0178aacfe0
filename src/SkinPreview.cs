/*
 * Shows one skin model. Init stores the skin data, moves and rescales the parent, and paints the
 * target with the locked or unlocked material, depending on whether the player data holds that
 * skin. Each later OnUIUpdated message repaints it the same way. Select spins the model and moves
 * the parent to z = -100, and Unselect stops the spin and returns the parent to -50.
 */
using DG.Tweening;
using UnityEngine;

public class SkinPreview : MonoBehaviour
{

    [SerializeField] public Renderer target;
    [SerializeField] public Material unlocked;
    [SerializeField] public Material locked;
    [SerializeField] private Vector3 positionOffset;
    [SerializeField] private Vector3 scale;
    
    public SkinViewData skinViewData { get; private set; }
    public bool isEnable { get; private set; }
    
    private Transform parent;
    
    void Start() {
        
    }

    public void Init(SkinViewData skinViewData) {
        parent = transform.parent;
        Messenger.RegisterAll(this);
        
        this.skinViewData = skinViewData;

        // The offset is added, not assigned, so a second Init shifts the parent again.
        parent.localPosition += positionOffset;
        parent.localScale = scale;

        OnUIUpdated();
    }
    
    [Messenger.Handler(Events.OnUIUpdated)]
     void OnUIUpdated() {
        // Messages that arrive before Init sets skinViewData are ignored.
        if(skinViewData == null) {
            return;
        }

        var skinData = GameManager.Instance.data.FindSkinDataById(skinViewData.id);

        if(skinData == null) {
            target.sharedMaterial = locked;
        }
        else {
            target.sharedMaterial = unlocked;
        }
        
        isEnable = skinData != null;
    }

    public void Unselect() {
        // Kills the endless spin started by Select before rotating back to zero.
        transform.DOKill();
        transform.DOLocalRotate(Vector3.zero, 0.25f);
        parent.DOLocalMoveZ(-50, 0.1f);
    }

    public void Select() {
        transform.DOLocalRotate(new Vector3(0, 359, 0), 2, RotateMode.LocalAxisAdd).SetLoops(-1);
        parent.DOLocalMoveZ(-100, 0.1f);
    }

    public void Open() {
        var skin = GetComponentInChildren<Renderer>();
        skin.sharedMaterial = unlocked;
        isEnable = true;
    }
}
