/*
 * Handles the car-selection screen buttons: each button object is identified by its name, and a
 * click stores the chosen car and next scene in SingletonPlayerPref, disables the panel's buttons
 * and starts a scene fade-out. Only the object named Go1 listens for the fade-out finishing, and
 * it then loads whichever scene was stored, so that one listener does the load whatever button
 * started the fade.
 */
using UnityEngine;

public class PickPlayer : MonoBehaviour {
    public GameObject Panel;

    private SceneFade sceneFade;

    void Start () {
        // Used to get the scene fade prefab for the transition to happen correctly.
        if(gameObject.name == "Back" || gameObject.name == "Go1" || gameObject.name == "Lock1" ||
           gameObject.name == "Lock2" || gameObject.name == "Lock3") {
            // Only these five buttons fetch SceneFade, since OnClick calls FadeOut only for them;
            // the scene must contain an object named SceneFade with that component.
            sceneFade = GameObject.Find("SceneFade").GetComponent<SceneFade>();
            // Attached a listener to notification center only when the Scene Fade is active.
            if(gameObject.name == "Go1" ) {
                NotificationCenter.defaultCenter.addListener(OnLoadNextScene, NotificationType.OnFadeOutDone);
            }
        }
    }

    void OnDestroy() {
        if (gameObject.name == "Go1") {
            NotificationCenter.defaultCenter.removeListener(OnLoadNextScene, NotificationType.OnFadeOutDone);
        }
    }

    /// <summary>
    /// Branches on the name of the object currently under the touch, not on this object's own name.
    /// </summary>
    private void OnClick() {
        if(UICamera.currentTouch != null) {
            if(UICamera.currentTouch.current != null) {
                var buttonName = UICamera.currentTouch.current.name;
                if(buttonName == "Back") {
                    
                    SingletonPlayerPref.Instance.NextSceneToLoad  = "MainMenu";
                    AppEventHandler.DisableAllButtons(Panel);
                    sceneFade.FadeOut();
                }
                else if(buttonName == "Go1") {
                    // Car 0 is always available; the first pick ever goes to HowToPlay and marks
                    // the tutorial as shown, later picks go straight to GamePlay.
                    SingletonPlayerPref.Instance.PlayerCar = 0;
                    if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                        SingletonPlayerPref.Instance.NextSceneToLoad  = "HowToPlay";
                    } else {
                        SingletonPlayerPref.Instance.NextSceneToLoad  = "GamePlay";
                    }
                    // Checked after choosing the scene, so the first selection still sees the
                    // tutorial as unshown.
                    if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                        SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
                    }
                    AppEventHandler.DisableAllButtons(Panel);
                    sceneFade.FadeOut();
                }
                else if(buttonName == "Lock1") {
                    SingletonPlayerPref.Instance.PlayerCar = 1;
                    if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                        SingletonPlayerPref.Instance.NextSceneToLoad  = "HowToPlay";
                    } else {
                        SingletonPlayerPref.Instance.NextSceneToLoad  = "GamePlay";
                    }
                    if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                        SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
                    }
                    AppEventHandler.DisableAllButtons(Panel);
                    sceneFade.FadeOut();
                }
                else if(buttonName == "Lock2") {
                    // Car 2 needs its purchase counter above zero; otherwise the click does
                    // nothing and the buttons stay enabled.
                    if(SingletonPlayerPref.Instance.ThirdCarPurchased > 0) {
                        SingletonPlayerPref.Instance.PlayerCar = 2;
                        if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                            SingletonPlayerPref.Instance.NextSceneToLoad  = "HowToPlay";
                        } else {
                            SingletonPlayerPref.Instance.NextSceneToLoad  = "GamePlay";
                        }
                        if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                            SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
                        }
                        AppEventHandler.DisableAllButtons(Panel);
                        sceneFade.FadeOut();
                    }
                }
                else if(buttonName == "Lock3") {
                    // Same rule as car 2, using the fourth-car purchase counter.
                    if(SingletonPlayerPref.Instance.FourthCarPurchased > 0) {
                        SingletonPlayerPref.Instance.PlayerCar = 3;
                        if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                            SingletonPlayerPref.Instance.NextSceneToLoad  = "HowToPlay";
                        } else {
                            SingletonPlayerPref.Instance.NextSceneToLoad  = "GamePlay";
                        }
                        if ( !SingletonPlayerPref.Instance.TutorialShowedToPlayer ) {
                            SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
                        }
                        AppEventHandler.DisableAllButtons(Panel);
                        sceneFade.FadeOut();
                    }
                }
            }
        }
    }

    // When the fade is done, the new level is loaded.
    private void OnLoadNextScene(Notification note) {

        // ShouldFadeIn is set only for GamePlay, so HowToPlay and MainMenu load without it.
        if ( SingletonPlayerPref.Instance.NextSceneToLoad == "GamePlay" ) {
            SingletonPlayerPref.Instance.ShouldFadeIn = true;
        }
        Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);

    }
}
