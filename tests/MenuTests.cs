/*
 * Drives the car-pick, tutorial and main-menu scenes through simulated taps on objects found by
 * name, then checks which scene is loaded, button and sprite state, and the flags kept in
 * SingletonPlayerPref and PlayerPrefs. Time is advanced with Run or Engine.Step, so the asserts
 * pin down how soon a scene load happens after a tap.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
    /// <summary>
    /// Finds the object by name at call time, so it must exist in the scene that is loaded then.
    /// </summary>
    private static void Tap(string name) {
        UICamera.Click(GameObject.Find(name));
    }

    private static string Sprite(string name) {
        return GameObject.Find(name).GetComponent<UISprite>().spriteName;
    }

    private static bool Enabled(string name) {
        return GameObject.Find(name).GetComponent<UIButton>().isEnabled;
    }

    [Fact]
    public void Go1ShowsTheTutorialOnceThenLoadsGamePlayWithFadeIn() {
        Scenes.Load("PickPlayer");
        Tap("Go1");
        // Split timing: the scene is still PickPlayer after 0.5 seconds and has changed by 1.1
        // seconds in total.
        Run(0.5f);
        Assert.Equal("PickPlayer", Application.loadedLevelName);
        Run(0.6f);
        Assert.Equal("HowToPlay", Application.loadedLevelName);
        Assert.True(SingletonPlayerPref.Instance.TutorialShowedToPlayer);

        // The tutorial flag stays set across the reload, so this second Go1 tap skips HowToPlay
        // and goes to GamePlay.
        Scenes.Load("PickPlayer");
        Tap("Go1");
        Run(1.1f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.True(SingletonPlayerPref.Instance.ShouldFadeIn);
    }

    [Fact]
    public void LockedCarsArePickedOnlyOncePurchased() {
        Scenes.Load("PickPlayer");
        Tap("Lock2");
        Tap("Lock3");
        Run(1.1f);
        Assert.Equal("PickPlayer", Application.loadedLevelName);
        Assert.True(Enabled("Go1"));
        Tap("Lock1");
        Assert.Equal(1, SingletonPlayerPref.Instance.PlayerCar);

        // Each tap is made on a freshly loaded scene, so the purchase flags set here take effect
        // when the buttons are built.
        PlayerPrefs.SetInt("ThirdCarPurchased", 1);
        PlayerPrefs.SetInt("FourthCarPurchased", 1);
        Scenes.Load("PickPlayer");
        Tap("Lock2");
        Assert.Equal(2, SingletonPlayerPref.Instance.PlayerCar);
        Scenes.Load("PickPlayer");
        Tap("Lock3");
        Assert.Equal(3, SingletonPlayerPref.Instance.PlayerCar);
    }

    [Fact]
    public void BackLoadsMainMenuAndASecondTapStartsNothing() {
        Scenes.Load("PickPlayer");
        Tap("Back");
        // After Back, UnlockAll is disabled and Go1 starts nothing, so MainMenu loads and the
        // tutorial flag stays false.
        Assert.False(Enabled("UnlockAll"));
        Tap("Go1");
        Run(1.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.False(SingletonPlayerPref.Instance.TutorialShowedToPlayer);
    }

    [Fact]
    public void PurchasesUnlockTheCarButtonsAndDisableTheShopButtons() {
        Scenes.Load("PickPlayer");
        Assert.Equal(new[] { "botongo", "botonlock", "botonlock" }, new[] { Sprite("Lock1"), Sprite("Lock2"), Sprite("Lock3") });
        Assert.True(Enabled("UnlockAll") && Enabled("NoAds"));

        foreach (string item in new[] { "ThirdCarPurchased", "FourthCarPurchased", "UnlockAllPurchased", "NoAdsPurchased" }) {
            PlayerPrefs.SetInt(item, 1);
        }
        // The scene is not reloaded, so refreshing the sprites and shop buttons depends on this
        // notification alone.
        NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnBoughtItem));
        Assert.Equal(new[] { "botongo", "botongo" }, new[] { Sprite("Lock2"), Sprite("Lock3") });
        Assert.False(Enabled("UnlockAll") || Enabled("NoAds"));
    }

    [Fact]
    public void ShowroomCarPlaysIdleAtItsSpeed() {
        Scenes.Load("PickPlayer");
        GameObject car = GameObject.Find("Car");
        Assert.True(car.animation.IsPlaying("Idle"));
        Assert.Equal(car.GetComponent<PlayerExhibitionControls>().AnimationSpeed, car.animation["Idle"].speed);
    }

    [Fact]
    public void TutorialTapPlaysTheClickAndLoadsGamePlayWithoutFade() {
        SingletonPlayerPref.Instance.ShouldFadeIn = true;
        Scenes.Load("HowToPlay");
        // ToString rounds each component to one decimal place, so tiny float drift does not fail
        // the match.
        Assert.Equal(new Vector3(10f, -21f, 0f).ToString(), GameObject.Find("Instructions").transform.position.ToString());
        Tap("Instructions");
        Assert.True(GameObject.Find("HowToPlay").audio.isPlaying);
        Assert.False(SingletonPlayerPref.Instance.ShouldFadeIn);
        Assert.Null(UICamera.genericEventHandler);
        // One frame of 1/60 s is enough here, unlike the 1.1 seconds the Go1 path needs.
        Engine.Step(1f / 60f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
    }
}
