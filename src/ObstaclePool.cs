/*
 * Keeps a fixed pool of obstacle objects, created inactive under the GameLogic object at Start,
 * and reuses them instead of instantiating during play. Spawn notifications pass a random gate,
 * pick free pooled obstacles and hand each one to ConfigureEnemy, which resets its physics and
 * copies in the current speed, material, spawn point and touch state. Speed-up and touch
 * notifications only update fields that ConfigureEnemy reads later, while play-again returns every
 * active obstacle to the pool. Listeners are added in Start and removed in OnDestroy with the same
 * handlers.
 */
using UnityEngine;

public class ObstaclePool : MonoBehaviour {
    public int EnemyPoolSize = 5;
    public Transform[] PositionsForEnemy =  new Transform[3];
    public GameObject EnemyPrefab;
    public Material[] EnemiesMaterials;
    public float ObstaclesActualSpeed = 10f;

    private GameObject[] Enemies;
    private bool ActualTouchScreen;
    /// <summary>
    /// Count of spawn requests that got through since the last skipped one; while it is below 2 the
    /// random gate always lets a spawn through.
    /// </summary>
    private int roundsOfEnemies;

    void Start () {
        Enemies = new GameObject[EnemyPoolSize];
        ActualTouchScreen = false;
        // Starting at 0 means the first spawn request cannot be skipped by the random gate below.
        roundsOfEnemies = 0;

        // Requires an object named GameLogic in the scene, since Find returns null otherwise and
        // reading transform then throws.
        Transform parentTransform = GameObject.Find("GameLogic").transform;

        // Create all the obstacles and put them in the object pool.
        for (var i=0;i<EnemyPoolSize;i++) {
            Enemies[i] =  Instantiate(EnemyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Enemies[i].transform.parent = parentTransform;
            // Inactive means free: the spawn handlers treat any obstacle not active in the
            // hierarchy as available.
            Enemies[i].SetActive(false);
        }
        //listeners from notificationcenter
        NotificationCenter.defaultCenter.addListener(OnPlaceObstacle, NotificationType.OnSpawnObstacle);
        NotificationCenter.defaultCenter.addListener(OnSpeedUp, NotificationType.OnSpeedUp);
        NotificationCenter.defaultCenter.addListener(OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
        NotificationCenter.defaultCenter.addListener(OnPlaceMultipleObstacles, NotificationType.OnSpawnMultipleObstacles);
        NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
    }

    void OnDestroy() {
        NotificationCenter.defaultCenter.removeListener(OnPlaceObstacle, NotificationType.OnSpawnObstacle);
        NotificationCenter.defaultCenter.removeListener(OnSpeedUp, NotificationType.OnSpeedUp);
        NotificationCenter.defaultCenter.removeListener(OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
        NotificationCenter.defaultCenter.removeListener(OnPlaceMultipleObstacles, NotificationType.OnSpawnMultipleObstacles);
        NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
    }

    // Used to place an obstacle when the message OnSpawnObstacle is received from the 
    // Game Logic Controller.
    private void OnPlaceObstacle(Notification note) {
        // Random.Range with ints excludes the upper bound, so this yields 0 to 99 and the roll
        // alone passes half the time.
        var myRandomNumber = Random.Range(0,100);
        var tempIntForObject = 0;
        var indexForNewObject = -1;
        // Select an available obstacle from the object pool.
        if(myRandomNumber < 50 || roundsOfEnemies < 2) {
            tempIntForObject=0;
            // Find index
            while (tempIntForObject < Enemies.Length) {
                if(!Enemies[tempIntForObject].activeInHierarchy) {
                    // found one, stop!
                    indexForNewObject = tempIntForObject;
                    break;
                }
                tempIntForObject++;
            }
            // Place correctly the new obstacle
            if(indexForNewObject >= 0) {
                // Material index is 0 to 2 and spawn point index is 0 to 3, both upper bounds
                // being exclusive.
                ConfigureEnemy(indexForNewObject,Random.Range(0,3),Random.Range(0,4));
            }
            roundsOfEnemies++;
        } else {
            roundsOfEnemies = 0;
        }
        

    }

    
    /// <summary>
    /// Same gate and counter as OnPlaceObstacle, but tries to place two obstacles on different
    /// spawn points; with only one free pooled obstacle it places just that one.
    /// </summary>
    private void OnPlaceMultipleObstacles(Notification note) {
        
        var tempIntForObject = 0;
        var indexForNewObject = -1;
        var indexForNewObject2 = -1;
        var myRandomNumber = Random.Range(0,100);
        if(myRandomNumber < 50 || roundsOfEnemies < 2) {

            tempIntForObject=0;
            // Find index
            while (tempIntForObject < Enemies.Length) {

                // Records the first two free slots in index order and stops at the second.
                if(!Enemies[tempIntForObject].activeInHierarchy) {
                    // found inactive object pool
                    if(indexForNewObject < 0) {
                        indexForNewObject = tempIntForObject;
                    } else {
                        indexForNewObject2 = tempIntForObject;
                        // found two, stop!
                        break;
                    }
                }
                tempIntForObject++;
            }
            // Place correctly the new obstacle
            var positionForCurrentlyEnemy = Random.Range(0,4);
            if(indexForNewObject >= 0) {
                ConfigureEnemy(indexForNewObject,Random.Range(0,3),positionForCurrentlyEnemy);
            }
            if(indexForNewObject2 >= 0) {
                // Moves the second obstacle off the first one's spawn point: 2 or 3 maps to a
                // random 0 or 1, and 0 or 1 maps to 1 or 2, so the two never share a point.
                if(positionForCurrentlyEnemy > 1) {
                    positionForCurrentlyEnemy = Random.Range(0,2);
                } else if(positionForCurrentlyEnemy <= 1) {
                    positionForCurrentlyEnemy++;
                }
                ConfigureEnemy(indexForNewObject2,Random.Range(0,3),positionForCurrentlyEnemy);
            }
            roundsOfEnemies++;
        } else {
            roundsOfEnemies = 0;
        }
    }

    // Used to increase the speed of the current and future obstacles.
    private void OnSpeedUp(Notification note) {
        FloatNotification spd = note as FloatNotification;
        // Increments accumulate; within this class the total reaches an obstacle only when
        // ConfigureEnemy places it, so obstacles already moving keep the speed they were given.
        ObstaclesActualSpeed += spd.varFloat;
    }

    private void OnTouchedScreen(Notification note) {
        BoolNotification TouchScreenInfo = note as BoolNotification;
        // Stored so that obstacles placed later start with the latest touch state.
        ActualTouchScreen = TouchScreenInfo.varBool;
    }

    // Used to set the state of the obstacle when re-used.
    private void ConfigureEnemy(int enemyIndex,int enemyTexture,int enemyPosition) {
        // Motion is cleared before reactivation so a reused obstacle does not keep velocity or
        // spin from its previous run.
        Rigidbody CurEnemyRigidBody = Enemies[enemyIndex].GetComponent<Rigidbody>();
        CurEnemyRigidBody.velocity = Vector3.zero;
        CurEnemyRigidBody.angularVelocity = Vector3.zero;
        Enemies[enemyIndex].SetActive(true);
        Enemies[enemyIndex].renderer.material = EnemiesMaterials[enemyTexture];
        Enemies[enemyIndex].transform.position = PositionsForEnemy[enemyPosition].position;
        Enemies[enemyIndex].transform.rotation = Quaternion.identity;
        EnemyBehaviour CurEnemyBehaviour = Enemies[enemyIndex].GetComponent<EnemyBehaviour>();
        // Both speed fields start at the current accumulated speed.
        CurEnemyBehaviour.Speed = ObstaclesActualSpeed;
        CurEnemyBehaviour.EditableSpeed = ObstaclesActualSpeed;
        CurEnemyBehaviour.TouchedScreen = ActualTouchScreen;
        // Clears the flag so the reused obstacle does not start in the player-dead state.
        if (CurEnemyBehaviour.PlayerIsDead) {
            CurEnemyBehaviour.PlayerIsDead = false;
        }
    }

    // When the user presses play again, all the obstacles are changed to their visible state.
    private void OnPressedPlayAgain(Notification note) {
        for (var i = 0; i < Enemies.Length; i++) {
            // Every pooled obstacle, active or not, gets its child named Shadow switched back on;
            // FindChild requires that child to exist.
            GameObject shadowObject = Enemies[i].transform.FindChild("Shadow").gameObject;
            shadowObject.SetActive(true);
            // Deactivating returns the obstacle to the free set that the spawn handlers search.
            if (Enemies[i].activeInHierarchy) {
                Enemies[i].SetActive(false);
            }
        }
    }
}
