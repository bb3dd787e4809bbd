using UnityEngine;

namespace TalreLia
{
    /// <summary>
    /// ScriptableObject singleton. The instance is made on first use, and made again once the
    /// previous one was destroyed; an IInitializable one is initialized right after.
    /// </summary>
    public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = CreateInstance<T>();
                    IInitializable initializable = instance as IInitializable;
                    if (initializable != null)
                    {
                        initializable.Init();
                    }
                }
                return instance;
            }
        }

        public bool IsInitialized
        {
            get;
            protected set;
        }

        private static T instance;
    }
}
