/*
 * Enumerates six notification icon choices; their underlying values run from 0 for Bell to 5 for
 * Star, in declaration order.
 */
namespace Assets.SimpleAndroidNotifications {
    public enum NotificationIcon {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star
    }
}
