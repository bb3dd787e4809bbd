/*
 * Java-side click listener for an Android dialog button. When clicked, it clears the isExistAlert
 * flag on the AndroidBackButton it was built with.
 */
using UnityEngine;

internal class NegativeButtonListner : AndroidJavaProxy
{
    AndroidBackButton backButton;
    /// <summary>
    /// The base string names the Java interface this proxy implements, and onClick keeps that
    /// interface's signature so it can be called.
    /// </summary>
    public NegativeButtonListner(AndroidBackButton backButton) : base("android.content.DialogInterface$OnClickListener")
    {
        this.backButton = backButton;
    }
    public void onClick(AndroidJavaObject obj, int value)
    {
        backButton.isExistAlert = false;
    }
}
