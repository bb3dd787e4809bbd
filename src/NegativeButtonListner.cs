using UnityEngine;

/// <summary>
/// Clears isExistAlert on the given AndroidBackButton when the Android dialog button is clicked.
/// </summary>
internal class NegativeButtonListner : AndroidJavaProxy
{
    AndroidBackButton p;
    public NegativeButtonListner(AndroidBackButton d) : base("android.content.DialogInterface$OnClickListener")
    {
        p = d;
    }
    /// <summary>
    /// The name and parameters must match the Java interface method for AndroidJavaProxy to
    /// dispatch the call here.
    /// </summary>
    public void onClick(AndroidJavaObject obj, int value)
    {
        p.isExistAlert = false;
    }
}
