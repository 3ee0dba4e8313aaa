/*
 * Provides two helpers: a coroutine wait that counts unscaled real time, and a check of the
 * installed Android packages through the Unity Java bridge that compares each package name with
 * the requested one.
 */
using System.Collections;
using UnityEngine;

public static class ElmevoUtilities
{
    public static IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // Uses realtimeSinceStartup, so the wait still runs when Time.timeScale is zero; for
            // example, a delay of 2 started at time 10 ends once the clock reaches 12.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }

    public static bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int appCount = appList.Call<int>("size");
        for (int i = 0; i < appCount; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageName = appInfo.Get<string>("packageName");
            // Each entry is disposed right after its name is read, so its Java reference is
            // released before the loop moves on or returns.
            appInfo.Dispose();
            // Returns at the first match; an empty package list gives false.
            if (packageName.CompareTo(package) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
