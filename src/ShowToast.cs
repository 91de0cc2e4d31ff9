/*
 * Shows a short Android toast: it fetches the current activity from UnityPlayer's static field and
 * posts a runnable to its UI thread, which builds the toast with makeText and shows it.
 */
using UnityEngine;

public class ShowToast : MonoBehaviour {

    //Shows an Android short toast; toasts must be made on the UI thread
    public void showToastOnUiThread(string toastText)
    {
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            // LENGTH_SHORT is read from the Toast class itself rather than written as a number.
            AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", currentActivity, toastText, toastClass.GetStatic<int>("LENGTH_SHORT"));
            toast.Call("show");
        }));
    }
}
