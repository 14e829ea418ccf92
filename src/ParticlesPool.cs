/*
 * Creates a set of hit-explosion objects under GameLogic at Start and, on each player-damage
 * notification, moves an explosion to the hit point, restarts it and plays the hit sound.
 */
using UnityEngine;

public class ParticlesPool : MonoBehaviour {
    public int PoolSize = 5;
    public GameObject hitEnemyExplosionParticle;
    public AudioClip hitEnemySound;
    private GameObject[] hitEnemyExplosions;
    private Vector3 positionForParticle;

    void Start () {
        hitEnemyExplosions = new GameObject[PoolSize];
        Transform parentTransform = GameObject.Find("GameLogic").transform;
        for (var i=0;i<hitEnemyExplosions.Length;i++) {
            hitEnemyExplosions[i] =  Instantiate(hitEnemyExplosionParticle, Vector3.zero, Quaternion.identity) as GameObject;
            hitEnemyExplosions[i].transform.parent = parentTransform;
            hitEnemyExplosions[i].SetActive(false);
        }
        NotificationCenter.defaultCenter.addListener(OnPlayerReceiveDamage, NotificationType.OnPlayerReceiveDamage);
    }

    void OnDestroy() {
        NotificationCenter.defaultCenter.removeListener(OnPlayerReceiveDamage, NotificationType.OnPlayerReceiveDamage);
    }

    private void OnPlayerReceiveDamage(Notification note) {
        Vector3Notification vector3Info = note as Vector3Notification;
        positionForParticle = vector3Info.varVector3;
        // The hit position is carried in the Vector3Notification posted for this notification
        // type.
        ConfigureParticle(0,hitEnemyExplosions, positionForParticle);
    }

    /// <summary>
    /// Works only on element 0 of the passed array, so repeated hits reuse the same explosion even
    /// while it is still showing.
    /// </summary>
    private void ConfigureParticle(int particleIndex, GameObject [] particleToActivate,Vector3 positionOfParticle) {
        particleToActivate[0].audio.clip = hitEnemySound;
        // First see if it is inactive, in that case, make it active.
        if (!particleToActivate[0].activeInHierarchy) {
            particleToActivate[0].SetActive(true);
        }
        // Zeroing the counter restarts the one-second lifetime in Particles, so a hit arriving
        // before it ends extends the explosion instead of letting it vanish early.
        particleToActivate[0].GetComponent<Particles>().DissapearCounter = 0f;
        particleToActivate[0].audio.enabled = true;
        particleToActivate[0].transform.position = positionOfParticle;
        particleToActivate[0].audio.Play();
    }
}
