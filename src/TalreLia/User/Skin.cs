/*
 * A serialized skin: its id, its thumbnail and the Achievement that gates it. Whether it is
 * selected comes from SkinManager's saved id; whether it is available comes from the achievement's
 * counter.
 */
using System;
using UnityEngine;

namespace TalreLia.User
{
    /// <summary>
    /// A skin without an achievement is free.
    /// </summary>
    [Serializable]
    public class Skin
    {
        [SerializeField] private int id;
        [SerializeField] private Sprite thumbnail;
        [SerializeField] private Achievement achievement;

        public int Id
        {
            get { return id; }
        }

        public Sprite Thumbnail
        {
            get { return thumbnail; }
        }

        public Achievement Achievement
        {
            get { return achievement; }
        }

        public bool IsSelected
        {
            // SelectedSkinId reads 0 when nothing is saved, so with no choice stored the skin with
            // id 0 reports selected.
            get { return SkinManager.Instance.SelectedSkinId == id; }
        }

        public bool IsAvailable()
        {
            return achievement == null || achievement.IsMet();
        }

        public string GetAchievementText()
        {
            // Gives an empty string for a free skin, so a label can be set without a null check.
            return achievement != null ? achievement.Text : string.Empty;
        }
    }
}
