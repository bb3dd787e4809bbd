// Stand-in for the Unity engine's Android bridge (the device is not here): every call is recorded
// and printed; runOnUiThread runs its runnable; an AlertDialog that is shown waits for the start
// program to press one of its buttons, which calls the listener's onClick as Android would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Calls the C# method of that name, as the bridge does for a Java call.</summary>
        public virtual object Invoke(string methodName, object[] args) => GetType().GetMethod(methodName)?.Invoke(this, args);
    }

    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        public static AndroidJavaObject ShowingDialog { get; private set; }

        readonly string className;
        /// <summary>Values set through a chain of calls (a builder's), shared with the objects it returns.</summary>
        readonly Dictionary<string, object[]> settings;

        public AndroidJavaObject(string className, params object[] args) : this(className, new Dictionary<string, object[]>())
        {
            Record("new " + className + Args(args));
        }

        AndroidJavaObject(string className, Dictionary<string, object[]> settings)
        {
            this.className = className;
            this.settings = settings;
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine("Android: " + call);
        }

        internal static void Reset() { Calls.Clear(); ShowingDialog = null; }

        static string Args(object[] args) => "(" + string.Join(", ", args.Select(a => a is Array arr ? string.Join(",", arr.Cast<object>()) : a is AndroidJavaProxy p ? p.javaInterface : Convert.ToString(a))) + ")";

        public void Call(string methodName, params object[] args)
        {
            Record(className + "." + methodName + Args(args));
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run) run();
            if (methodName == "show" && settings.ContainsKey("setPositiveButton")) ShowingDialog = this;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(className + "." + methodName + Args(args));
            settings[methodName] = args;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + methodName + "()", settings);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName, new Dictionary<string, object[]>());
            return default(T);
        }

        /// <summary>The start program presses YES (positive) or NO on the dialog that is showing.</summary>
        public static bool PressDialogButton(bool positive)
        {
            var dialog = ShowingDialog;
            if (dialog == null || !dialog.settings.TryGetValue(positive ? "setPositiveButton" : "setNegativeButton", out var args)) return false;
            ShowingDialog = null;
            Record("press " + args[0]);
            ((AndroidJavaProxy)args[1]).Invoke("onClick", new object[] { dialog, positive ? -1 : -2 });
            return true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
