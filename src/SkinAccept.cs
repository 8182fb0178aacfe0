/*
 * In Awake, spawns the current skin's prefab with this object's local rotation and its local
 * position with y forced to 0, then destroys this object.
 */
using UnityEngine;

public class SkinAccept : MonoBehaviour
{
    private void Awake() {
        var skinViewData = GameManager.Instance.FindSkinViewDataById(GameManager.Instance.data.currentSkinId);
        var clone = Instantiate(skinViewData.prefab);
        
        var position = transform.localPosition ;
        position.y = 0;
        clone.transform.localPosition = position;
        clone.transform.localEulerAngles = transform.localEulerAngles;
        Destroy(gameObject);
    }
}
