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
    /// Keep this last: its value equals the count of notification types above, so add new types
    /// before it.
    /// </summary>
    TotalNotifications,
};

public delegate void OnNotificationDelegate(Notification note);
