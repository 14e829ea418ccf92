/*
 * Tests two pieces of game code, using GameTest's frame stepping and notification log:
 * NotificationCenter must deliver a post only to listeners still registered for its type, and
 * SceneFade's FadeOut must bring its UISprite's alpha to 1 and post OnFadeOutDone once after
 * FadeTime.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest {
    [Fact]
    public void NotificationReachesListenersOfItsTypeOnly() {
        var heard = new List<string>();
        OnNotificationDelegate speed = n => heard.Add("speed " + ((FloatNotification)n).varFloat);
        OnNotificationDelegate removed = n => heard.Add("removed");
        NotificationCenter.defaultCenter.addListener(speed, NotificationType.OnSpeedUp);
        NotificationCenter.defaultCenter.addListener(n => heard.Add("intro"), NotificationType.OnIntroDone);
        NotificationCenter.defaultCenter.addListener(removed, NotificationType.OnSpeedUp);
        // The listener removed before the post and the one for OnIntroDone must both stay silent,
        // so only the speed listener writes to the log.
        NotificationCenter.defaultCenter.removeListener(removed, NotificationType.OnSpeedUp);

        NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpeedUp, 2f));
        NotificationCenter.defaultCenter.removeListener(speed, NotificationType.OnSpeedUp);

        Assert.Equal(new[] { "speed 2" }, heard);
    }

    [Fact]
    public void FadeOutPostsFadeOutDoneOnceAfterFadeTime() {
        var fadeObject = new GameObject("SceneFade");
        UISprite overlay = fadeObject.AddComponent<UISprite>();
        SceneFade fade = fadeObject.AddComponent<SceneFade>();
        Run(0.1f);
        fade.FadeOut();

        Run(fade.FadeTime - 0.1f);
        Assert.Equal(0, Count(NotificationType.OnFadeOutDone));
        Assert.InRange(overlay.alpha, 0.8f, 0.95f);
        Run(0.2f);
        // The extra second checks that OnFadeOutDone is not posted again after the fade has ended.
        Run(1f);
        Assert.Equal(1, Count(NotificationType.OnFadeOutDone));
        Assert.Equal(1f, overlay.alpha);
    }
}
