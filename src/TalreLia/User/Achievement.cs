using System;
using UnityEngine;

namespace TalreLia.User
{
    /// <summary>
    /// A goal counted by an int in PlayerPrefs. It is met when the counter reaches the target.
    /// </summary>
    [Serializable]
    public class Achievement
    {
        [SerializeField] private string text;
        [SerializeField] private string counterKey;
        [SerializeField] private int target;

        public string Text
        {
            get { return text; }
        }

        private int Counter
        {
            get { return PlayerPrefs.GetInt(counterKey, 0); }
        }

        public bool IsMet()
        {
            return GetRatio() >= 1f;
        }

        public float GetRatio()
        {
            return Mathf.Clamp((float)Counter / target, 0, 1);
        }

        public string GetRatioText()
        {
            return Counter + "/" + target;
        }
    }
}
