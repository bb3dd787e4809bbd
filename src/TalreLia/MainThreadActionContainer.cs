using System;
using System.Collections.Generic;

namespace TalreLia
{
    /// <summary>
    /// Runs actions queued from any thread (SDK callbacks) in its Update, on the main thread. It
    /// lives across scene loads.
    /// </summary>
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        private readonly Queue<Action> actions = new Queue<Action>();

        protected override void AwakeValidly()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void Add(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (actions)
                {
                    if (actions.Count == 0)
                    {
                        return;
                    }
                    action = actions.Dequeue();
                }
                action();
            }
        }
    }
}
