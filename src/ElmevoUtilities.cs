using System.Collections;
using UnityEngine;

public static class ElmevoUtilities
{
    /// <summary>
    /// Waits on Time.realtimeSinceStartup rather than scaled time, so the delay still elapses when
    /// Time.timeScale is zero, for example while paused.
    /// </summary>
    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // The end time is fixed once; the outer loop always breaks after one pass. A zero or
            // negative delay finishes without yielding.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }

    /// <summary>
    /// Android only: walks every installed package and compares names exactly, case-sensitive.
    /// Returns false when none match.
    /// </summary>
    public static bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", new object[] { 0 });
        int num = appList.Call<int>("size", new object[0]);
        for (int i = 0; i < num; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", new object[] { i });
            string text = appInfo.Get<string>("packageName");
            appInfo.Dispose();
            // CompareTo returns 0 only on an exact ordinal match of the whole name.
            int num2 = text.CompareTo(package);
            if (num2 == 0)
            {
                return true;
            }
        }
        return false;
    }
}
