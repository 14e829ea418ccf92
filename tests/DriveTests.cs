/*
 * Plays the GamePlay scene frame by frame and checks the car's intro, tilt steering and touch
 * boost, pooled enemy spawns and speed-ups, hits and damage, the explosion effect and the
 * game-over choices. Hit and Die send a collision with the Fence straight through SendMessage and
 * skip physics, while the fence test lets real box overlaps fire. Assertions on posts read the log
 * that GameTest fills, and fixed Random seeds make the spawns repeatable.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DriveTests : GameTest {
    private GameLogicController controller;
    private PlayerControls car;

    // Loads GamePlay with car 0 and lets the intro run; obstacles come only when a test asks.
    private void Drive() {
        Scenes.Load("GamePlay");
        controller = GameObject.Find("GameLogic").GetComponent<GameLogicController>();
        // With 1000 s between timed spawns, enemies appear only through posted spawn
        // notifications.
        controller.SpawnInterval = 1000f;
        car = GameObject.Find("Car0").GetComponent<PlayerControls>();
        Run(2.2f);
    }

    private static void Post(Notification note) {
        NotificationCenter.defaultCenter.postNotification(note);
    }

    private static EnemyBehaviour[] Enemies() {
        // GetComponentsInChildren skips inactive objects, so enemies parked in the pool are not
        // counted.
        return GameObject.Find("GameLogic").GetComponentsInChildren<EnemyBehaviour>();
    }

    private void Hit(float normalX, float normalZ) {
        // A normal of (0, 0, -1) counts as a hit from the back and (1, 0, 0) as one from the side;
        // the contact's z of 1.5 comes back in OnPlayerReceiveDamage.
        var contact = new ContactPoint { point = new Vector3(0f, 0f, 1.5f), normal = new Vector3(normalX, 0f, normalZ) };
        car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = GameObject.Find("Fence"), contacts = new[] { contact } });
    }

    private void Die() {
        // A back hit at 5 life brings up the game-over panel, and each caller of Die then clicks
        // one of its buttons.
        car.PlayerLife = 5;
        Hit(0f, -1f);
        Engine.Step(1f / 60f);
    }

    [Fact]
    public void TheChosenCarDrivesItsIntro() {
        SingletonPlayerPref.Instance.PlayerCar = 2;
        Scenes.Load("GamePlay");
        Assert.NotNull(GameObject.Find("Car2"));
        Assert.True(new[] { "Car0", "Car1", "Car3" }.All(n => GameObject.Find(n) == null));
        Transform carTransform = GameObject.Find("Car2").transform;
        // The intro moves the car from z -3 to -1.5 in the first second and to 0 by three seconds,
        // and only then posts OnIntroDone, exactly once.
        Assert.Equal(-3f, carTransform.position.z, 1);
        Run(1f);
        Assert.Equal(-1.5f, carTransform.position.z, 1);
        Assert.Equal(0, Count(NotificationType.OnIntroDone));
        Run(2f);
        Assert.Equal(0f, carTransform.position.z, 3);
        Assert.Equal(1, Count(NotificationType.OnIntroDone));
    }

    [Fact]
    public void TiltSteersWithinTheRoadAndTouchSpeedsUp() {
        Drive();
        // A tilt of 0.3 moves the car right until it is held at x = 4 after 3 s, and the opposite
        // tilt for 5 s holds it at x = -4.
        Input.acceleration = new Vector3(0.3f, 0f, 0f);
        Run(0.2f);
        Assert.InRange(car.transform.position.x, 0.1f, 1f);
        Run(3f);
        Assert.Equal(4f, car.transform.position.x);
        Input.acceleration = new Vector3(-0.3f, 0f, 0f);
        Run(5f);
        Assert.Equal(-4f, car.transform.position.x);

        // Six frames of touch and six of release give exactly two OnTouchedScreenAccel posts, true
        // then false, so the state is posted only when it changes.
        Input.touchCount = 1;
        Run(0.1f);
        Assert.True(((BoolNotification)notes.Last(n => n.type == NotificationType.OnTouchedScreenAccel)).varBool);
        Assert.Equal(car.GallopAnimationFastSpeed, car.animation["Run"].speed);
        Assert.True(car.EngineLeft.enableEmission && car.EngineRight.enableEmission);
        Input.touchCount = 0;
        Run(0.1f);
        Assert.False(((BoolNotification)notes.Last(n => n.type == NotificationType.OnTouchedScreenAccel)).varBool);
        Assert.Equal(2, Count(NotificationType.OnTouchedScreenAccel));
        Assert.False(car.EngineLeft.enableEmission);
    }

    [Fact]
    public void SpawnsPlacePooledEnemiesAndSpeedUpRaisesTheirSpeed() {
        Drive();
        ObstaclePool pool = controller.gameObject.GetComponent<ObstaclePool>();
        Random.seed = 0;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        Assert.Single(Enemies());
        Random.seed = 1;
        Post(new Notification(NotificationType.OnSpawnMultipleObstacles));
        // Skip(1) relies on the enemy from the single spawn coming first in hierarchy order, which
        // leaves the pair from the multiple spawn.
        EnemyBehaviour[] enemies = Enemies().Skip(1).ToArray();
        Assert.Equal(2, enemies.Length);
        Assert.NotEqual(enemies[0].transform.position.x, enemies[1].transform.position.x);
        Assert.All(enemies, e => Assert.Contains(pool.PositionsForEnemy, p => p.position.ToString() == e.transform.position.ToString()));
        Assert.All(enemies, e => Assert.Equal(pool.ObstaclesActualSpeed, e.Speed));
        Random.seed = 1;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        Assert.Equal(4, Enemies().Length);
        Engine.Step(1f / 60f);

        Post(new FloatNotification(NotificationType.OnSpeedUp, 5f));
        // The pool speed is 15 right after the post, and every active enemy carries it 1.1 s
        // later.
        Assert.Equal(15f, pool.ObstaclesActualSpeed);
        Run(1.1f);
        Assert.All(Enemies(), e => Assert.Equal(15f, e.Speed));
    }

    [Fact]
    public void EnemyChasesSlowsOnABackHitAndLeavesThePoolOutOfView() {
        Drive();
        // With the car's box off, the enemy can't collide with the car, so only the posted hit
        // changes its speed.
        car.gameObject.GetComponent<BoxCollider>().enabled = false;
        Random.seed = 1;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        EnemyBehaviour enemy = Enemies().Single();
        Run(0.5f);
        Assert.True(enemy.transform.position.z < 40f);
        Assert.Equal(10f, enemy.FinalSpeed);
        // A back hit posted with 25 lowers FinalSpeed from 10 to about 5 within 0.8 s, and it is
        // back at 10 two seconds after the post.
        Post(new IntNotification(NotificationType.OnPlayerHitFromBack, 25));
        Run(0.8f);
        Assert.InRange(enemy.FinalSpeed, 5f, 5.1f);
        Run(1.2f);
        Assert.Equal(10f, enemy.FinalSpeed);
        Run(3f);
        // Three more seconds carry the enemy out of view, where it is deactivated, and the next
        // spawn reuses that same object.
        Assert.False(enemy.gameObject.activeSelf);

        Random.seed = 1;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        Assert.Same(enemy, Enemies().Single());
        Post(new Notification(NotificationType.OnPlayerDestroyed));
        Run(0.1f);
        Assert.True(enemy.animation.IsPlaying("Idle"));
    }

    [Fact]
    public void FenceHitTurnsOffItsCollidersUntilItLeavesTheView() {
        Drive();
        GameObject fence = GameObject.Find("Fence");
        // With the fence 2 units along z, its box overlaps the car's during Simulate, yet 18
        // frames give only one back hit, and the fence's collider is off.
        fence.transform.position = new Vector3(0f, 0f, 2f);
        Run(0.3f);
        Assert.Equal(1, Count(NotificationType.OnPlayerHitFromBack));
        Assert.False(fence.GetComponent<BoxCollider>().enabled);
        car.transform.position = new Vector3(-4f, 0f, 0f);
        Run(3f);
        Assert.False(fence.activeSelf);
        Assert.True(fence.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void HitsCostLifeByDirectionAndTheLastShowsGameOver() {
        Drive();
        Hit(0f, -1f);
        // A back hit posts OnPlayerReceiveDamage first and OnPlayerHitFromBack last, and the
        // latter carries DamageAmountBack as its int.
        Assert.Equal(100 - car.DamageAmountBack, car.PlayerLife);
        var damage = (Vector3Notification)notes.Single(n => n.type == NotificationType.OnPlayerReceiveDamage);
        Assert.Equal(1.5f, damage.varVector3.z);
        Assert.Equal(car.DamageAmountBack, ((IntNotification)notes.Last()).varInt);
        Assert.Equal(NotificationType.OnPlayerHitFromBack, notes.Last().type);
        Hit(1f, 0f);
        Assert.Equal(100 - car.DamageAmountBack - car.DamageAmountSide, car.PlayerLife);
        Assert.Equal(NotificationType.OnPlayerHitFromSide, notes.Last().type);
        Assert.Null(GameObject.Find("GameOverPanel"));

        car.PlayerLife = 5;
        // From 5 life, a side hit and then a back hit end the run with exactly one
        // OnPlayerDestroyed post.
        Hit(1f, 0f);
        Hit(0f, -1f);
        Assert.Equal(1, Count(NotificationType.OnPlayerDestroyed));
        Assert.NotNull(GameObject.Find("GameOverPanel"));
    }

    [Fact]
    public void EachHitShowsTheExplosionWithItsSoundForASecond() {
        Drive();
        Post(new Vector3Notification(NotificationType.OnPlayerReceiveDamage, new Vector3(1f, 0f, 2f)));
        // One frame after the damage post, the explosion stands at the damage point and plays
        // ParticlesPool's hitEnemySound; after about a second it is hidden.
        Engine.Step(1f / 60f);
        GameObject explosion = GameObject.Find("Explosion");
        Assert.Equal("(1, 0, 2)", explosion.transform.position.ToString());
        Assert.Same(controller.gameObject.GetComponent<ParticlesPool>().hitEnemySound, explosion.audio.clip);
        Assert.True(explosion.audio.isPlaying);
        Run(1.1f);
        Assert.False(explosion.activeSelf);
        Post(new Vector3Notification(NotificationType.OnPlayerReceiveDamage, Vector3.zero));
        Engine.Step(1f / 60f);
        Assert.True(explosion.activeSelf);
    }

    [Fact]
    public void GameOverPlaysAgainOnDesktopAndWithoutAnAdAndReturnsToMenu() {
        Drive();
        Random.seed = 1;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        Assert.Single(Enemies());
        Die();
        UICamera.Click(GameObject.Find("PlayAgain"));
        Assert.Equal(1, Count(NotificationType.OnPressedPlayAgain));
        // Play again on the desktop platform resets life to 100, turns the car's box off, hides
        // the panel and clears every enemy.
        Assert.Equal(100, car.PlayerLife);
        Assert.False(car.gameObject.GetComponent<BoxCollider>().enabled);
        Assert.Null(GameObject.Find("GameOverPanel"));
        Assert.Empty(Enemies());
        // With a spawn every second, 6.1 s (366 frames) turn the car's box back on and post at
        // least six spawn notifications.
        controller.SpawnInterval = 1f;
        Run(6.1f);
        Assert.True(car.gameObject.GetComponent<BoxCollider>().enabled);
        Assert.True(Count(NotificationType.OnSpawnObstacle) + Count(NotificationType.OnSpawnMultipleObstacles) >= 6);

        Die();
        Application.platform = RuntimePlatform.Android;
        UICamera.Click(GameObject.Find("PlayAgain"));
        // On Android with no ad fetched, OnVideoShown is posted as false, and play still goes on.
        Assert.False(((BoolNotification)notes.Single(n => n.type == NotificationType.OnVideoShown)).varBool);
        Assert.Equal(2, Count(NotificationType.OnPressedPlayAgain));
        Assert.Null(GameObject.Find("GameOverPanel"));

        Die();
        UICamera.Click(GameObject.Find("ReturnToMenu"));
        // LoadLevel takes effect only at the end of a frame, so one step is needed before the
        // level name changes.
        Engine.Step(1f / 60f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void PlayAgainOnAndroidAfterTheAdGoesOn() {
        Drive();
        Die();
        Application.platform = RuntimePlatform.Android;
        // With the ad fetched first, Play again shows it: it is no longer available, and
        // OnVideoShown is posted as true.
        HZIncentivizedAd.fetch("continue-free");
        UICamera.Click(GameObject.Find("PlayAgain"));
        Assert.False(HZIncentivizedAd.isAvailable("continue-free"));
        Assert.True(((BoolNotification)notes.Single(n => n.type == NotificationType.OnVideoShown)).varBool);
        Assert.Equal(1, Count(NotificationType.OnPressedPlayAgain));
        Assert.Equal(100, car.PlayerLife);
        Assert.Null(GameObject.Find("GameOverPanel"));
    }
}
