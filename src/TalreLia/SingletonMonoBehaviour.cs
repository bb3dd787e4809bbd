namespace TalreLia
{
    /// <summary>
    /// An auto-created singleton whose duplicates destroy themselves in Awake. Subclasses put
    /// their Awake work in AwakeValidly, which only the kept instance runs.
    /// </summary>
    public class SingletonMonoBehaviour<T> : AutoCreateSingletonMonoBehaviour<T> where T : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Reading Instance finds or creates it.
        /// </summary>
        public static void CreateInstance()
        {
            _ = Instance;
        }

        protected virtual void Awake()
        {
            if (CheckInstance())
            {
                return;
            }
            AwakeValidly();
        }

        protected virtual void AwakeValidly()
        {
        }
    }
}
