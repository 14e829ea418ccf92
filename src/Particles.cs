/*
 * Deactivates its own object once it has been active for over one second; setting DissapearCounter
 * to zero restarts that countdown.
 */
using UnityEngine;

public class Particles : MonoBehaviour {
    private float dissapearCounter;

    void Start () {
        dissapearCounter = 0f;
    }

    void Update () {
        dissapearCounter += Time.deltaTime;
        if (dissapearCounter > 1f) {
            gameObject.SetActive(false);
        }
    }

    public float DissapearCounter {
        get { 
            return dissapearCounter;    
        }
        set {
            dissapearCounter = value;
        }
    }
}
