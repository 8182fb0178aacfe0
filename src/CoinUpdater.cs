/*
 * Shows the coin count from GameManager data in the attached Text. At start it either snaps
 * straight to the count or tweens toward it, and each OnUIUpdated message tweens the shown number
 * to the current count over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CoinUpdater : MonoBehaviour {
    private Text coinText;
    private float value;
    public bool isFastChanged = true;

    private void Awake() {
        Messenger.RegisterAll(this);
        coinText = GetComponent<Text>();
    }

    private void Start() {
        if(isFastChanged) {
            _fastChange();
        }
        else {
            OnCoinValueChanged();
        }
    }

    private void _fastChange() {
        value = GameManager.Instance.data.coins;
        coinText.text = string.Empty + value;
    }
    
    [Messenger.Handler(Events.OnUIUpdated)]
    public void OnCoinValueChanged() {
        DOTween.To(()=> value, (float newValue)=> {
            value = newValue;
            // The cast drops the fraction while the tweened float is between whole numbers, so
            // 12.7 shows as 12.
            coinText.text = string.Empty + (int)value;
        }, GameManager.Instance.data.coins, 0.5f).SetEase(Ease.OutSine);
    }
}
