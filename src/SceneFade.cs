using UnityEngine;

/// <summary>
/// The black overlay between scenes. FadeOut darkens it over FadeTime seconds and then posts
/// OnFadeOutDone once; a scene entered with ShouldFadeIn set starts black and clears.
/// </summary>
public class SceneFade : MonoBehaviour {
    public float FadeTime = 1f;

    private UISprite overlay;
    private float elapsed;
    private bool fadingIn;
    private bool fadingOut;

    void Start () {
        overlay = gameObject.GetComponent<UISprite>();
        if (SingletonPlayerPref.Instance.ShouldFadeIn) {
            overlay.alpha = 1f;
            fadingIn = true;
        }
    }

    public void FadeOut() {
        elapsed = 0f;
        fadingIn = false;
        fadingOut = true;
    }

    void Update () {
        if (!fadingIn && !fadingOut) {
            return;
        }
        elapsed += Time.deltaTime;
        float progress = Mathf.Clamp(elapsed / FadeTime, 0f, 1f);
        overlay.alpha = fadingOut ? progress : 1f - progress;
        if (progress >= 1f) {
            fadingIn = false;
            if (fadingOut) {
                fadingOut = false;
                NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnFadeOutDone));
            }
        }
    }
}
