using UnityEngine;

internal class PositiveButtonListner : AndroidJavaProxy
{
    private AndroidBackButton p;
    public PositiveButtonListner(AndroidBackButton d) : base("android.content.DialogInterface$OnClickListener") { p = d; }

    public void onClick(AndroidJavaObject obj, int value)
    {
        p.NeedQuit = true;
    }
}
