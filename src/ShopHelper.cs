/*
 * Runs the skin shop screen: it builds a preview for each skin the player may see, tracks the
 * preview snapped into focus, and shows the select, buy, chest and video controls for it. Rewarded
 * videos add coins, chests spend coins on a random skin, and paid skins go through MyIAPManager.
 * Chest price and video reward come from remote settings with local defaults. Changes to coins,
 * prices or ownership refresh the UI one frame later through the OnUIUpdated event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ShopHelper : MonoBehaviour
{
    [SerializeField]
    private ScrollRect skinsScrollRect;
    [SerializeField]
    private GameObject skinPreviewPrefab;
    [SerializeField]
    private Text skinNameText;
    [SerializeField]
    private Text chestPriceText;
    [SerializeField]
    private Text videoRewardText;

    [SerializeField]
    private GameObject selectButton;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject chestGroup;
    [SerializeField]
    private GameObject videoGroup;

    [SerializeField]
    private MyIAPManager iapManager;

    private GameObject objectLast;
    private int lastIndex;

    public int videoReward = 30;
    public int chestPrice = 100;

    // Use this for initialization
    void Awake()
    {
        Messenger.RegisterAll(this);

        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);

        // Applies the current remote values, or the defaults 30 and 100, right away instead of
        // waiting for an update.
        HandleRemoteUpdate();
    }

    void HandleRemoteUpdate()
    {
        videoReward = RemoteSettings.GetInt("VideoReward", 30);
        chestPrice = RemoteSettings.GetInt("ChestPrice", 100); 
        
        videoRewardText.text = "" + videoReward;
        chestPriceText.text = "" + chestPrice;

        Messenger.Invoke(Events.OnUIUpdated);
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    void OnUIUpdated()
    {
        StartCoroutine("DelayedUpdateUI");
    }

    IEnumerator DelayedUpdateUI()
    {
        // Waits until the end of the frame, then refreshes for the last snapped preview;
        // objectLast must already have been set by OnSnapChanged.
        yield return new WaitForEndOfFrame();
        UpdateUI(objectLast.GetComponentInChildren<SkinPreview>());
    }

    private void Start()
    {
        GameManager.SkinArray array = GameManager.Instance.skins;
        for (int i = 0; i < array.Length; i++)
        {
            // A hidden skin gets a preview only once owned, the same filter
            // GetSkinViewDataByPosition counts, so preview order and shop indices agree.
            if (array[i].hidden)
            {
                if (GameManager.Instance.data.FindSkinDataById(array[i].id) == null)
                {
                    continue;
                }
            }

            GameObject obj = Instantiate(skinPreviewPrefab, skinsScrollRect.content);

            GameObject jointObj = new GameObject("Joint");
            jointObj.transform.SetParent(obj.transform, false);
            // Each model sits under a Joint child turned to a fixed angle, and its
            // PlayerController is disabled on this display copy.
            jointObj.transform.localEulerAngles = new Vector3(20, 220, 16);

            GameObject skin = Instantiate(array[i].prefab, jointObj.transform);
            skin.GetComponent<PlayerController>().enabled = false;
            SkinPreview skinPreview = skin.GetComponent<SkinPreview>();
            skinPreview.Init(array[i]);
        }

        skinsScrollRect.horizontalNormalizedPosition = 0;
    }

    public void OnSnapChanged(int index, GameObject obj)
    {
        // The previous preview is deselected before the new one is selected, and lastIndex and
        // objectLast are updated last so later handlers act on the new skin.
        if(objectLast != null)
        {
            objectLast.GetComponentInChildren<SkinPreview>().Unselect();
        }
        var skinPreview = obj.GetComponentInChildren<SkinPreview>();
        skinPreview.Select();
        UpdateUI(skinPreview);

        lastIndex = index;
        objectLast = obj;
    }

    void UpdateUI(SkinPreview skinPreview)
    {
        videoGroup.SetActive(Advertisement.IsReady("rewardedVideo"));
        chestGroup.SetActive(GameManager.Instance.GetAvalibleSkins() != null);
        skinNameText.text = skinPreview.skinViewData.name;

        // An owned skin shows the select button unless it is already current; any other skin shows
        // the buy button.
        if (skinPreview.isEnable)
        {
            if(skinPreview.skinViewData.id == GameManager.Instance.data.currentSkinId)
            {
                selectButton.SetActive(false);
            }
            else
            {
                selectButton.SetActive(true);
            }
            buyButton.SetActive(false);
        }
        else
        {
            selectButton.SetActive(false);
            buyButton.SetActive(true);
        }
    }

    public void OnSkinSelect()
    {
        // lastIndex is the snap position, mapped back to a catalogue entry with the same
        // visibility filter used to build the previews.
        SkinViewData skinViewData = GameManager.Instance.GetSkinViewDataByPosition(lastIndex);

        GameManager.Instance.data.currentSkinId = skinViewData.id;
        GameManager.Instance.Save();

        UpdateUI(objectLast.GetComponentInChildren<SkinPreview>());

        
    }

    public void OnVideo()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The video group is hidden before the ad is shown; UpdateUI shows it again once an ad
            // is ready.
            videoGroup.SetActive(false);

            var options = new ShowOptions { resultCallback = AdCallbackHandler };

            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            print("NOADS");
        }
    }

    public void BuySkin()
    {
        SkinViewData skinViewData = GameManager.Instance.GetSkinViewDataByPosition(lastIndex);
        
        iapManager.BuyProduct(skinViewData.parchaseId);
    }

    private void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video pays videoReward; a skipped or failed one just logs.
            case ShowResult.Finished:
                GameManager.Instance.data.coins += videoReward;
                GameManager.Instance.Save();
                UpdateUI(objectLast.GetComponentInChildren<SkinPreview>());

                MyAnalytics.CustomEvent(MyAnalytics.AdvertisementRewardedCompleted);
                Messenger.Invoke(Events.OnUIUpdated);
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }

    public void OnChestBuy()
    {
        // Unlike OpenPreLevel, an exact balance is enough here: 100 coins with a price of 100
        // leaves 0. OpenRandomSkin returns null when no skin is left to win, and that null is
        // passed to the dialog.
        if (GameManager.Instance.data.coins >= chestPrice)
        {
            GameManager.Instance.data.coins -= chestPrice;

            SkinViewData skinViewData = GameManager.Instance.OpenRandomSkin();

            GameManager.Instance.Save();

            DialogSingleton<ChestDialog>.Instance.Show(skinViewData, true);

            Messenger.Invoke(Events.OnUIUpdated);
        }
    }
}
