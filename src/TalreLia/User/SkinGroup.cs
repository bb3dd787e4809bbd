/*
 * A named list of skins. It asks each skin whether it is available and reports the count as a
 * ratio and as "n/total" text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalreLia.User
{
    [Serializable]
    public class SkinGroup
    {
        [SerializeField] private string name;
        [SerializeField] private List<Skin> skins = new List<Skin>();

        public string Name
        {
            get { return name; }
        }

        public List<Skin> Skins
        {
            get { return skins; }
        }

        public float GetAvailableRatio()
        {
            // For example, 3 available of 4 gives 0.75. An empty list gives 0f/0, which is NaN.
            return (float)GetAvailableCount() / skins.Count;
        }

        public string GetAvailableRatioText()
        {
            // For example, "3/4".
            return GetAvailableCount() + "/" + skins.Count;
        }

        /// <summary>
        /// The count is worked out again on every call, and each achievement reads PlayerPrefs.
        /// </summary>
        private int GetAvailableCount()
        {
            int count = 0;
            foreach (var skin in skins)
            {
                if (skin.IsAvailable())
                {
                    count++;
                }
            }
            return count;
        }
    }
}
