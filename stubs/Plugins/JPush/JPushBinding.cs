// Stand-in for the JPush (JiGuang push) SDK binding: no push service here; it keeps the receiver
// object's name and the local notifications the game schedules, and clears them when told.
using System.Collections.Generic;

namespace JPush
{
    public static class JPushBinding
    {
        static string _gameObjectName;
        static readonly Dictionary<long, string> _localNotifications = new Dictionary<long, string>();

        public static void InitJPush(string gameObject, string tags)
        {
            _gameObjectName = gameObject;
        }

        public static void AddLocalNotificationDay(long id, string title, string content, int hour, int minute)
        {
            _localNotifications[id] = content;
        }

        public static void AddLocalNotificationOnce(long id, string title, string content)
        {
            _localNotifications[id] = content;
        }

        public static void AddLocalNotificationEveryDay(long id, string title, string content, int hour, int minute)
        {
            _localNotifications[id] = content;
        }

        public static void ClearAllLocalNotification()
        {
            _localNotifications.Clear();
        }
    }
}
