using UnityEngine;

namespace TalreLia.Vibration
{
    /// <summary>
    /// Calls the Android vibrator service of the current activity.
    /// </summary>
    public static class AndroidHapticFeedback
    {
        public static void Vibrate(long milliseconds)
        {
            GetVibrator().Call("vibrate", milliseconds);
        }

        /// <summary>
        /// The pattern alternates off and on durations in milliseconds; repeat -1 plays it once.
        /// </summary>
        public static void Vibrate(long[] pattern, int repeat)
        {
            GetVibrator().Call("vibrate", pattern, repeat);
        }

        private static AndroidJavaObject GetVibrator()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            return activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
        }
    }
}
