/*
 * Updates the car-selection buttons from the purchase counters in SingletonPlayerPref at Start and
 * again after every OnBoughtItem notification, so a purchase or restore takes effect without
 * reloading the scene.
 */
using UnityEngine;

public class PickPlayerConfiguration : MonoBehaviour {
    public GameObject ButtonUnlockAll;
    public GameObject ButtonRestore;
    public GameObject ButtonNoAds;
    public Transform[] ButtonPositions = new Transform[4];

    void Start () {
        NotificationCenter.defaultCenter.addListener(OnBoughtItem, NotificationType.OnBoughtItem);
        ConfigureButtons();
    }

    void OnDestroy() {
        NotificationCenter.defaultCenter.removeListener(OnBoughtItem, NotificationType.OnBoughtItem);
    }

    // Used to configure buttons so car are visible o not depending on IAP.
    private void ConfigureButtons() {
        // Button 1 always gets the botongo sprite; buttons 2 and 3 get it only when their car is
        // purchased, and nothing here sets another sprite back.
        UISprite buttonObjectSprite = ButtonPositions[1].gameObject.GetComponent<UISprite>();
        buttonObjectSprite.spriteName = "botongo";
        if(SingletonPlayerPref.Instance.ThirdCarPurchased > 0) {
            buttonObjectSprite = ButtonPositions[2].gameObject.GetComponent<UISprite>();
            buttonObjectSprite.spriteName = "botongo";
        }
        if(SingletonPlayerPref.Instance.FourthCarPurchased > 0) {
            buttonObjectSprite = ButtonPositions[3].gameObject.GetComponent<UISprite>();
            buttonObjectSprite.spriteName = "botongo";
        }
        // A purchased one-time item disables its button; a counter of zero leaves the button as it
        // is.
        if(SingletonPlayerPref.Instance.UnlockAllPurchased > 0) {
            UIButton buttonObjectButton = ButtonUnlockAll.GetComponent<UIButton>();
            buttonObjectButton.isEnabled = false;
        }
        if(SingletonPlayerPref.Instance.NoAdsPurchased > 0) {
            UIButton buttonObjectButton = ButtonNoAds.GetComponent<UIButton>();
            buttonObjectButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Hides the unlock-all, restore and no-ads buttons and gives every entry in ButtonPositions
    /// the botongo sprite.
    /// </summary>
    private void DeactivateButtons() {
        ButtonUnlockAll.SetActive(false);
        ButtonRestore.SetActive(false);
        ButtonNoAds.SetActive(false);

        for(var i=0;i<ButtonPositions.Length;i++) {
            UISprite buttonObjectSprite = ButtonPositions[i].gameObject.GetComponent<UISprite>();
            buttonObjectSprite.spriteName = "botongo";
        }
    }

    //called when item has been bought or restored
    private void OnBoughtItem(Notification note) {
        ConfigureButtons();
    }
}
