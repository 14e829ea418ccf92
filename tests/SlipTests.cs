using UnityEngine;
using Xunit;

public class SlipTests : GameTest {
    private static void Post(Notification note) {
        NotificationCenter.defaultCenter.postNotification(note);
    }

    private static void Drive() {
        Scenes.Load("GamePlay");
        GameObject.Find("GameLogic").GetComponent<GameLogicController>().SpawnInterval = 1000f;
        Run(2.2f);
    }

    [Fact]
    public void EveryHitShowsTheExplosion() {
        Drive();
        Post(new Vector3Notification(NotificationType.OnPlayerReceiveDamage, Vector3.zero));
        Engine.Step(1f / 60f);
        Assert.NotNull(GameObject.Find("Explosion"));
        Run(1.5f);
        Assert.Null(GameObject.Find("Explosion"));
        Post(new Vector3Notification(NotificationType.OnPlayerReceiveDamage, Vector3.zero));
        Engine.Step(1f / 60f);
        Assert.NotNull(GameObject.Find("Explosion"));
    }

    [Fact]
    public void PlayAgainAfterTheAdGoesOn() {
        Drive();
        PlayerControls car = GameObject.Find("Car0").GetComponent<PlayerControls>();
        car.PlayerLife = 0;
        Post(new Notification(NotificationType.OnPlayerDestroyed));
        Engine.Step(1f / 60f);
        Application.platform = RuntimePlatform.Android;
        HZIncentivizedAd.fetch("continue-free");
        UICamera.Click(GameObject.Find("PlayAgain"));
        Assert.False(HZIncentivizedAd.isAvailable("continue-free"));
        Assert.True(((BoolNotification)notes.Find(n => n.type == NotificationType.OnVideoShown)).varBool);
        Assert.Equal(1, Count(NotificationType.OnPressedPlayAgain));
        Assert.Equal(100, car.PlayerLife);
        Assert.Null(GameObject.Find("GameOverPanel"));
    }

    [Fact]
    public void TheFirstSpawnRequestIsNeverSkipped() {
        Drive();
        Random.seed = 0;
        Post(new Notification(NotificationType.OnSpawnObstacle));
        Assert.NotNull(GameObject.Find("Enemy"));
    }
}
