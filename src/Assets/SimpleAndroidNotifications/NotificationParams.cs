/*
 * Holds the settings for one scheduled Android notification: identifier, delay before it shows,
 * texts, icons, and sound, vibration and light flags that all default to on.
 */
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public System.TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
        public NotificationIcon SmallIcon;
        public UnityEngine.Color SmallIconColor;
        public string LargeIcon;
    }
}
