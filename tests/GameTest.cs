/*
 * Besides the setup, Dispose unsubscribes the recorder and clears the engine again, and Run turns
 * seconds into fixed 60 Hz steps. Tests run one at a time because the engine, the default
 * NotificationCenter and PlayerPrefs are static and shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine with the example's scenes, and records every notification
// posted.
public abstract class GameTest : IDisposable {
    protected readonly List<Notification> notes = new List<Notification>();

    protected GameTest() {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        SingletonPlayerPref.Instance.ShouldFadeIn = false;
        Scenes.Register();
        foreach (NotificationType type in Types()) {
            NotificationCenter.defaultCenter.addListener(Record, type);
        }
    }

    public void Dispose() {
        foreach (NotificationType type in Types()) {
            // Without this, the shared default center would keep adding later tests' notifications
            // to this instance's list.
            NotificationCenter.defaultCenter.removeListener(Record, type);
        }
        Engine.Reset();
    }

    private static IEnumerable<NotificationType> Types() {
        // Every value except TotalNotifications gets the recorder.
        return Enum.GetValues<NotificationType>().Where(t => t != NotificationType.TotalNotifications);
    }

    private void Record(Notification note) {
        notes.Add(note);
    }

    protected int Count(NotificationType type) {
        return notes.Count(n => n.type == type);
    }

    protected static void Run(float seconds) {
        // Seconds become whole frames at 60 per second: 0.1 s runs 6 steps and 2.2 s runs 132.
        for (int i = 0; i < Math.Round(seconds * 60); i++) {
            Engine.Step(1f / 60f);
        }
    }
}
