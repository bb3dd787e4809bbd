/*
 * Handles the Escape key, which Unity reports for the Android back button, by showing a native
 * Android quit-confirmation dialog through JNI, and quits once NeedQuit becomes true. Update
 * watches for the press and polls NeedQuit each frame, while Exit builds an AlertDialog on the
 * Android UI thread with YES and NO listener objects that are handed this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButton : MonoBehaviour
{
    internal bool isExistAlert;
    internal bool NeedQuit;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The flag stops repeated presses from stacking dialogs, and nothing in this class
            // clears it.
            if(!isExistAlert)
            {
                isExistAlert = true;
                Exit();
            }
        }
        else
        {
            // Quitting happens on a frame without an Escape press, and the flag is then reset.
            if (this.NeedQuit)
            {
                Application.Quit();
                this.NeedQuit = false;
            }
        }
    }

    void Exit()
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // callback other thread.
        unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // Android dialogs must be built on the UI thread, which is why this runs inside
            // runOnUiThread.
            var alert = new AndroidJavaObject("android.app.AlertDialog$Builder", unityActivity);
            alert.Call<AndroidJavaObject>("setTitle", "Quit");
            alert.Call<AndroidJavaObject>("setMessage", "Are you sure you want to quit?");
            alert.Call<AndroidJavaObject>("setCancelable", false);
            alert.Call<AndroidJavaObject>("setPositiveButton", "YES", new PositiveButtonListner(this));
            alert.Call<AndroidJavaObject>("setNegativeButton", "NO", new NegativeButtonListner(this));
            var dialog = alert.Call<AndroidJavaObject>("create");
            dialog.Call("show");
        }));
    }
}
