/*
 * Message types that all pass through one callback signature. A NotificationType tag is held by
 * the base Notification, and each subclass adds one payload value: bool, float, int or Vector3. A
 * handler given a Notification checks its type, then casts to the matching subclass to read the
 * payload.
 */
using System.Security.Cryptography;
using UnityEngine;

public enum NotificationType {
    OnSpawnObstacle,
    OnSpawnMultipleObstacles,
    OnSpawnBuilding,
    OnSpeedUp,
    OnTouchedScreenAccel,
    OnTouchedScreenJump,
    OnPlayerJumps,
    OnPlayerLands,
    OnPlayerDestroyed,
    OnPlayerReceiveDamage,
    OnPlayerHitFromBack,
    OnPlayerHitFromSide,
    OnIntroDone,
    OnPressedReturnToMenu,
    OnPressedPlayAgain,
    OnBoughtItem,
    OnFadeOutDone,
    OnBadgeUpdate,
    OnVideoShown,
    OnScoreLoaded,
    /// <summary>
    /// This is not an event: as the last member it takes the value 20, the count of members above
    /// it, so it can size arrays indexed by NotificationType. New types must go before it.
    /// </summary>
    TotalNotifications,
};

/// <summary>
/// Every payload kind goes through this one signature, so handlers always receive the base class.
/// </summary>
public delegate void OnNotificationDelegate(Notification note);

public class Notification {
    public NotificationType type;

    public Notification(NotificationType type) {
        this.type = type;
    }
}

public class BoolNotification : Notification {
    public bool varBool;

    public BoolNotification(NotificationType type, bool varBool) : base(type) {
        this.varBool = varBool;
    }
}

public class FloatNotification : Notification {
    public float varFloat;

    public FloatNotification(NotificationType type, float varFloat) : base(type) {
        this.varFloat = varFloat;
    }
}

public class IntNotification : Notification {
    public int varInt;

    public IntNotification(NotificationType type, int varInt) : base(type) {
        this.varInt = varInt;
    }
}

public class Vector3Notification : Notification {
    public Vector3 varVector3;

    public Vector3Notification(NotificationType type, Vector3 varVector3) : base(type) {
        this.varVector3 = varVector3;
    }
}
