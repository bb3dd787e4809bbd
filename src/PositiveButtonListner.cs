/*
 * A Java-side Android dialog click listener; a click on the button it is bound to sets NeedQuit on
 * the given back-button object.
 */
using UnityEngine;

internal class PositiveButtonListner : AndroidJavaProxy
{
    private AndroidBackButton backButton;
    public PositiveButtonListner(AndroidBackButton backButton) : base("android.content.DialogInterface$OnClickListener") { this.backButton = backButton; }

    public void onClick(AndroidJavaObject obj, int value)
    {
        backButton.NeedQuit = true;
    }
}
