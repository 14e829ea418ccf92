/// <summary>
/// Hands each posted notification to the listeners of its type: one delegate slot per type.
/// </summary>
public class NotificationCenter {
    public static readonly NotificationCenter defaultCenter = new NotificationCenter();

    private readonly OnNotificationDelegate[] listeners = new OnNotificationDelegate[(int)NotificationType.TotalNotifications];

    public void addListener(OnNotificationDelegate newListener, NotificationType type) {
        listeners[(int)type] += newListener;
    }

    public void removeListener(OnNotificationDelegate listener, NotificationType type) {
        listeners[(int)type] -= listener;
    }

    public void postNotification(Notification note) {
        OnNotificationDelegate listener = listeners[(int)note.type];
        if (listener != null) {
            listener(note);
        }
    }
}
