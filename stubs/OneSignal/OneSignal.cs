// Stand-in for the OneSignal push SDK (2.x builder API): no push service; the init chain keeps the
// opened-notification handler and the host hands it a notification with OpenNotification.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None
    }

    private static NotificationOpened openedHandler;

    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder();
    }

    // Host entry: a tapped notification carrying this additional data.
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult { notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } } };
        openedHandler?.Invoke(result);
    }

    internal static void Clear()
    {
        openedHandler = null;
    }

    public class UnityBuilder
    {
        private NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened d)
        {
            opened = d;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption o)
        {
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
        }
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
