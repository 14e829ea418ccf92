/*
 * Plays the named animation on this object's Animation component at Start and sets its playback
 * speed.
 */
using UnityEngine;

public class PlayerExhibitionControls : MonoBehaviour {
    public string AnimationName = "Idle";
    public float AnimationSpeed = 1f;

    private Animation PlayerAnimation;
    void Start () {
        PlayerAnimation = gameObject.GetComponent<Animation>();
        PlayerAnimation.Play(AnimationName);
        PlayerAnimation[AnimationName].speed = AnimationSpeed;
    }
}
