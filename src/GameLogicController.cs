/*
 * Drives one run of the game as a state machine gated by the running flag. Start switches on the
 * chosen car and subscribes five handlers, and OnDestroy takes off the same five. Update does
 * nothing until OnIntroDone or OnPressedPlayAgain sets running, and it stops again when
 * OnPlayerDestroyed clears it and shows the game-over panel. OnVideoShown only reposts
 * OnPressedPlayAgain, so it ends in the same handler.
 */
using UnityEngine;

/// <summary>
/// The Game Logic Controller on "GameLogic": starts the chosen car, and once its intro is done
/// turns the player's touch into notifications, asks the pools for obstacles every SpawnInterval
/// seconds and speeds the game up every SpeedUpInterval seconds, until the player is destroyed.
/// </summary>
public class GameLogicController : MonoBehaviour {
    public PlayerControls[] Cars;
    public GameObject GameOverPanel;
    public float SpawnInterval = 2f;
    public float SpeedUpInterval = 10f;
    public float SpeedIncrement = 1f;

    private bool running;
    private bool touching;
    private float spawnTimer;
    private float speedUpTimer;

    void Start () {
        // PlayerCar indexes Cars directly, so a stored value outside the array's bounds throws
        // here.
        PlayerControls car = Cars[SingletonPlayerPref.Instance.PlayerCar];
        car.gameObject.SetActive(true);
        // The car is activated before Init, so Init runs on an active object.
        car.Init();
        NotificationCenter.defaultCenter.addListener(OnIntroDone, NotificationType.OnIntroDone);
        NotificationCenter.defaultCenter.addListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
        NotificationCenter.defaultCenter.addListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
        NotificationCenter.defaultCenter.addListener(OnVideoShown, NotificationType.OnVideoShown);
        NotificationCenter.defaultCenter.addListener(OnPressedReturnToMenu, NotificationType.OnPressedReturnToMenu);
    }

    /// <summary>
    /// NotificationCenter.defaultCenter outlives every scene, so without this a destroyed
    /// controller's handlers would still be called after the next level loads.
    /// </summary>
    void OnDestroy() {
        NotificationCenter.defaultCenter.removeListener(OnIntroDone, NotificationType.OnIntroDone);
        NotificationCenter.defaultCenter.removeListener(OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
        NotificationCenter.defaultCenter.removeListener(OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
        NotificationCenter.defaultCenter.removeListener(OnVideoShown, NotificationType.OnVideoShown);
        NotificationCenter.defaultCenter.removeListener(OnPressedReturnToMenu, NotificationType.OnPressedReturnToMenu);
    }

    void Update () {
        if (!running) {
            return;
        }
        // A notification is posted only when the touch state changes. For example, touchCount
        // going 0, 1, 1, 0 posts true once and then false once.
        if ((Input.touchCount > 0) != touching) {
            touching = !touching;
            NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnTouchedScreenAccel, touching));
        }
        spawnTimer += Time.deltaTime;
        if (spawnTimer >= SpawnInterval) {
            // Resetting to zero instead of subtracting drops the overshoot, so at most one spawn
            // comes per frame.
            spawnTimer = 0f;
            // Random.Range(0, 2) gives 0 or 1, so single and multiple spawns are equally likely.
            var spawn = Random.Range(0, 2) == 0 ? NotificationType.OnSpawnObstacle : NotificationType.OnSpawnMultipleObstacles;
            NotificationCenter.defaultCenter.postNotification(new Notification(spawn));
        }
        speedUpTimer += Time.deltaTime;
        if (speedUpTimer >= SpeedUpInterval) {
            speedUpTimer = 0f;
            NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpeedUp, SpeedIncrement));
        }
    }

    private void OnIntroDone(Notification note) {
        running = true;
    }

    private void OnPlayerDestroyed(Notification note) {
        // The timers keep their counts while stopped, so after Play Again the next spawn comes
        // when the remaining time runs out.
        running = false;
        GameOverPanel.SetActive(true);
    }

    private void OnPressedPlayAgain(Notification note) {
        GameOverPanel.SetActive(false);
        running = true;
    }

    // Whether or not the ad was shown, the player goes on.
    private void OnVideoShown(Notification note) {
        // This controller also listens for OnPressedPlayAgain, so the post hides the panel and
        // restarts the run at once.
        NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnPressedPlayAgain));
    }

    private void OnPressedReturnToMenu(Notification note) {
        Application.LoadLevel("MainMenu");
    }
}
